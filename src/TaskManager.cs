/*
 * Drives one active task at a time with fade transitions. Each Update calls the current task; when
 * it returns ExitTask, the manager fades out, ends that task, starts the task set by SetNextTask
 * and fades in. Status and fadeFrameCnt form a small state machine (FadeIn, None, FadeOut), and
 * GetFadeParam turns it into a 0..1 darkness for the tasks' Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
	public class TaskManager
	{
		private TaskBase taskCurrent;
		private TaskBase taskNext;
		private TaskManagerStatus status;
		private int fadeFrame = 0;
		private int fadeFrameCnt = 0;
		public TaskManager(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore, TaskBase taskBoot, int fadeFrame)
		{
			taskCurrent = taskBoot;
			status = TaskManagerStatus.FadeIn;
			this.fadeFrame = fadeFrame;
			if (taskBoot != null)
			{
				taskBoot.Start(graphics, content, soundBank, gameCore);
			}
		}
		public TaskManagerReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			TaskReturnVal taskReturnVal;
			if (taskCurrent != null)
			{
				taskReturnVal = taskCurrent.Update(gameTime, graphics, content, soundBank, gameCore);
			}
			else
			{
				// With no current task, including after a transition where no next task was set,
				// Update reports Exit.
				taskReturnVal = TaskReturnVal.ExitApp;
			}
			if (taskReturnVal == TaskReturnVal.ExitTask)
			{
				if (status == TaskManagerStatus.FadeIn)
				{
					// An exit during a fade-in starts the fade-out at the same darkness. With
					// fadeFrame 30 and 10 frames in, darkness is 1 - 10/30; the counter becomes
					// 20, so the fade-out resumes at 20/30.
					if (fadeFrameCnt > fadeFrame)
					{
						fadeFrameCnt = 0;
					}
					else
					{
						fadeFrameCnt = fadeFrame - fadeFrameCnt;
					}
				}
				else
				{
					fadeFrameCnt = 0;
				}
				status = TaskManagerStatus.FadeOut;
			}
			if (status == TaskManagerStatus.FadeIn)
			{
				// The counter runs from 0 to fadeFrame, so a fade spans fadeFrame + 1 updates.
				if (fadeFrameCnt == fadeFrame)
				{
					fadeFrameCnt = 0;
					status = TaskManagerStatus.None;
				}
				else
				{
					fadeFrameCnt++;
				}
			}
			else if (status == TaskManagerStatus.FadeOut)
			{
				if (fadeFrameCnt == fadeFrame)
				{
					// The old task ends before the next one starts.
					taskCurrent.End(graphics, content, soundBank, gameCore);
					if (taskNext != null)
					{
						taskNext.Start(graphics, content, soundBank, gameCore);
					}
					taskCurrent = taskNext;
					taskNext = null;
					status = TaskManagerStatus.FadeIn;
					fadeFrameCnt = 0;
				}
				else
				{
					fadeFrameCnt++;
				}
			}
			if (taskReturnVal == TaskReturnVal.ExitApp)
			{
				return TaskManagerReturnVal.Exit;
			}
			return TaskManagerReturnVal.None;
		}
		public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
		{
			if (taskCurrent != null)
			{
				taskCurrent.Draw(gameTime, graphics, content, soundBank, gameCore);
			}
		}
		public void OnExiting()
		{
			if (taskCurrent != null)
			{
				taskCurrent.OnExiting();
			}
		}
		public TaskManagerStatus GetStatus()
		{
			return status;
		}
		public float GetFadeParam()
		{
			if (status == TaskManagerStatus.None)
			{
				return 0;
			}
			// Avoids dividing by zero when fades are disabled.
			if (fadeFrame == 0)
			{
				return 0;
			}
			float fadeParam = 0;
			if (status == TaskManagerStatus.FadeIn)
			{
				fadeParam = 1 - (float)fadeFrameCnt / fadeFrame;
			}
			else
			{
				fadeParam = (float)fadeFrameCnt / fadeFrame;
			}
			return fadeParam;
		}
		public void SetNextTask(TaskBase taskNext)
		{
			this.taskNext = taskNext;
		}
		public void SetFadeFrame(int fadeFrame)
		{
			this.fadeFrame = fadeFrame;
		}
	}
}
