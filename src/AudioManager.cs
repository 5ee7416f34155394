/*
 * Plays and stops named sound-bank cues, either at once or through delayed requests counted in
 * calls to RequestExecute. Active cues are kept in a hashtable keyed by name, so each name has at
 * most one live cue here. A request takes a Track from a preallocated pool and waits in the play
 * or stop queue until its wait reaches zero. It then runs and the Track goes back to the pool.
 * Initialize must run before any request, because an empty pool makes requests do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace TormeBex
{
	public class AudioManager
	{
		private class Track
		{
			public string name;
			public int wait;
		};
		System.Collections.Hashtable audio = new System.Collections.Hashtable();
		System.Collections.Generic.List<Track> listRequestPlay = new System.Collections.Generic.List<Track>();
		System.Collections.Generic.List<Track> listRequestStop = new System.Collections.Generic.List<Track>();
		System.Collections.Generic.List<Track> listRemove = new System.Collections.Generic.List<Track>();
		System.Collections.Generic.List<Track> listCache = new System.Collections.Generic.List<Track>();
		public AudioManager()
		{
		}
		public void Initialize()
		{
			audio.Clear();
			listRequestPlay.Clear();
			listRequestStop.Clear();
			listRemove.Clear();
			// Fills the request pool with 64 reusable Track objects; once all of them sit in the
			// queues, further requests are dropped.
			for (int i = 0; i < 64; i++)
			{
				listCache.Add(new Track());
			}
		}
		/// <summary>
		/// Restarts a cue: any cue already playing under the name is stopped immediately and
		/// replaced by a new cue from the sound bank.
		/// </summary>
		public void Play(SoundBank soundBank, string name)
		{
			Cue cue = null;
			cue = (Cue)audio[name];
			if (cue != null)
			{
				cue.Stop(AudioStopOptions.Immediate);
				audio.Remove(name);
			}
			cue = soundBank.GetCue(name);
			cue.Play();
			audio.Add(name, cue);
		}
		public void Stop(SoundBank soundBank, string name)
		{
			Cue cue = (Cue)audio[name];
			if (cue != null)
			{
				cue.Stop(AudioStopOptions.Immediate);
				audio.Remove(name);
			}
		}
		/// <summary>
		/// Stops every tracked cue and forgets them all; the task classes call this from their End.
		/// </summary>
		public void Stop(SoundBank soundBank)
		{
			Cue cue;
			foreach (System.Collections.DictionaryEntry dictionaryEntry in audio)
			{
				cue = (Cue)dictionaryEntry.Value;
				cue.Stop(AudioStopOptions.Immediate);
			}
			audio.Clear();
		}
		public void RequestPlay(string name, int wait)
		{
			if (listCache.Count == 0)
			{
				return;
			}
			Track track = listCache[0];
			track.name = name;
			track.wait = wait;
			listCache.Remove(track);
			// A track matching a queued one in name and wait is not queued again; it goes back
			// to the pool.
			if (IsExistTrack(listRequestPlay, track) == false)
			{
				listRequestPlay.Add(track);
			}
			else
			{
				listCache.Add(track);
			}
		}
		public void RequestPlay(string name)
		{
			RequestPlay(name, 0);
		}
		public void RequestStop(string name, int wait)
		{
			if (listCache.Count == 0)
			{
				return;
			}
			Track track = listCache[0];
			track.name = name;
			track.wait = wait;
			listCache.Remove(track);
			if (IsExistTrack(listRequestStop, track) == false)
			{
				listRequestStop.Add(track);
			}
			else
			{
				listCache.Add(track);
			}
		}
		public void RequestStop(string name)
		{
			RequestStop(name, 0);
		}
		public void RequestExecute(SoundBank soundBank)
		{
			// A track with wait N runs on the (N+1)th call. For example, wait 2 is decremented on
			// two calls and played on the third.
			foreach (Track track in listRequestPlay)
			{
				if (track.wait == 0)
				{
					Play(soundBank, track.name);
					listRemove.Add(track);
				}
				else
				{
					track.wait--;
				}
			}
			// Finished tracks are removed after the loop, because removing from listRequestPlay
			// while enumerating it would throw; listRemove is shared with the stop pass and
			// cleared between the two.
			foreach (Track track in listRemove)
			{
				listRequestPlay.Remove(track);
				listCache.Add(track);
			}
			listRemove.Clear();
			foreach (Track track in listRequestStop)
			{
				if (track.wait == 0)
				{
					Stop(soundBank, track.name);
					listRemove.Add(track);
				}
				else
				{
					track.wait--;
				}
			}
			foreach (Track track in listRemove)
			{
				listRequestStop.Remove(track);
				listCache.Add(track);
			}
			listRemove.Clear();
		}
		/// <summary>
		/// Matches on both name and the current remaining wait, so a repeat request with a
		/// different delay, or one made after the queued track was decremented, is queued
		/// separately.
		/// </summary>
		private bool IsExistTrack(System.Collections.Generic.List<Track> listTrack, Track track)
		{
			foreach (Track trackOfList in listTrack)
			{
				if ((trackOfList.name == track.name) && (trackOfList.wait == track.wait))
				{
					return true;
				}
			}
			return false;
		}
	}
}
