/*
 * Holds the running score, the stage and level, and the per-stage battle stats. Everything is
 * reached through OnEvent, which switches on StageEvent to set, read or recompute fields and
 * returns 0 for events that produce no value. Load and Save finish an async storage-device
 * selection and read or write an XML file holding only score, stage and level. Both report the
 * outcome as a SaveLoadResult instead of letting an exception escape.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using System.Xml.Serialization;

using System.IO;

namespace TormeBex
{
	public class StageManager
	{
		////////////////////////////////////////////////////////
		// member variable
		////////////////////////////////////////////////////////
		int score;

		int stage;
		/// <summary>
		/// Selects the score multiplier used by StageEnd. Neither Initialize nor ResetStageData
		/// changes it, so it survives a restart.
		/// </summary>
		int level;

		int turn;
		int hitPoint;
		int damageMax;
		int damageTotal;
		/// <summary>
		/// Set only by the StageEnd event and cleared by the resets.
		/// </summary>
		int stageScore;

		string stringContainer = "魔法合成屋さんのミケ セーブデータ";
		string stringFilename = "game.save";

		////////////////////////////////////////////////////////
		// member method
		////////////////////////////////////////////////////////
		public StageManager()
		{
		}

		public int OnEvent( StageEvent stageEvent, int param )
		{
			int result = 0;

			switch( stageEvent )
			{
			// Clears score, stage and per-stage stats but keeps level, so a difficulty chosen
			// before Initialize stays in effect.
			case StageEvent.Initialize :
				{
					this.stage = 0;
					this.score = 0;

					this.turn = 0;
					this.hitPoint = 0;
					this.damageMax = 0;
					this.damageTotal = 0;
					this.stageScore = 0;
				}
				break;
			case StageEvent.StageClear :
				{
					this.stage++;
				}
				break;
			case StageEvent.GetScore :
				result = this.score;
				break;
			case StageEvent.SetStageNo :
				this.stage = param;
				break;
			case StageEvent.GetStageNo :
				result = this.stage;
				break;
			case StageEvent.SetLevel :
				this.level = param;
				break;
			case StageEvent.GetLevel :
				result = this.level;
				break;
			case StageEvent.ResetStageData :
				{
					this.turn = 0;
					this.hitPoint = 0;
					this.damageMax = 0;
					this.damageTotal = 0;
					this.stageScore = 0;
				}
				break;
			case StageEvent.SetTurn :
				this.turn = param;
				break;
			case StageEvent.GetTurn :
				result = this.turn;
				break;
			case StageEvent.SetHitPoint :
				this.hitPoint = param;
				break;
			case StageEvent.GetHitPoint :
				result = this.hitPoint;
				break;
			case StageEvent.SetDamage :
				// Each call records one hit: it updates the largest hit seen and adds to the
				// running total that GetDamageAvg divides.
				if( this.damageMax < param ) this.damageMax = param;
				this.damageTotal += param;
				break;
			case StageEvent.GetDamageMax :
				result = this.damageMax;
				break;
			case StageEvent.GetDamageAvg :
				// Integer average over the turn count, for example a total of 250 over 3 turns
				// gives 83. With zero turns it returns 0 rather than dividing by zero.
				result = this.turn != 0 ? this.damageTotal / this.turn : 0;
				break;
			case StageEvent.GetStageScore :
				result = this.stageScore;
				break;
			case StageEvent.StageEnd :
				{
					int difficulty = 0;
					if( this.level == 0 ) difficulty = 75;
					if( this.level == 1 ) difficulty = 100;
					if( this.level == 2 ) difficulty = 200;
					// hitPoint / 32 is integer division. Example: level 1, damageMax 120, hitPoint
					// 100 gives 3, then 120*3*100/100 = 360, which is added to score. A hitPoint
					// below 32, or a level outside 0 to 2, gives a stage score of 0.
					this.stageScore = this.damageMax * ( this.hitPoint / 32 ) * difficulty / 100;
					this.score = this.score + this.stageScore;
				}
				break;
			}

			return result;
		}

		public SaveLoadResult Load( System.IAsyncResult result )
		{
			SaveLoadResult saveLoadResult = SaveLoadResult.None;

			StorageContainer storageContainer = null;
			FileStream fileStream = null;

			try
			{
				// If the device selection has not finished, the method returns None and does not
				// end the async call.
				if( result.IsCompleted )
				{
					StorageDevice storageDevice = Guide.EndShowStorageDeviceSelector( result );
					// A null device means the player closed the selector, which is reported as
					// Cancel.
					if( storageDevice == null )
					{
						saveLoadResult = SaveLoadResult.Cancel;
					}
					else if( storageDevice.IsConnected )
					{
						storageContainer = storageDevice.OpenContainer( stringContainer );

						string fileName = Path.Combine( storageContainer.Path, stringFilename );
						if( File.Exists( fileName ) )
						{
							// The file is opened read-only. OpenOrCreate has no effect here
							// because File.Exists was checked just before.
							fileStream = File.Open( fileName, FileMode.OpenOrCreate, FileAccess.Read);

							Deserialize( fileStream );

							fileStream.Close();

							saveLoadResult = SaveLoadResult.Complete;
						}
						else
						{
							saveLoadResult = SaveLoadResult.FileNotFound;
						}

						// The container is disposed on both the found and not-found paths.
						storageContainer.Dispose();

					}
					else
					{
						saveLoadResult = SaveLoadResult.Cancel;
					}
				}
			}
			catch( Exception exception )
			{
				// Any failure in the steps above, whether opening, parsing or I/O, releases
				// whatever was opened and is reported as Exception.
				if( fileStream != null ) fileStream.Close();
				if( storageContainer != null ) storageContainer.Dispose();
				saveLoadResult = SaveLoadResult.Exception;
			}

			return saveLoadResult;
		}

		public SaveLoadResult Save( System.IAsyncResult result )
		{
			SaveLoadResult saveLoadResult = SaveLoadResult.None;

			StorageContainer storageContainer = null;
			FileStream fileStream = null;

			try
			{
				if( result.IsCompleted )
				{
					StorageDevice storageDevice = Guide.EndShowStorageDeviceSelector( result );
					if( storageDevice == null )
					{
						saveLoadResult = SaveLoadResult.Cancel;
					}
					else if( storageDevice.IsConnected )
					{
						storageContainer = storageDevice.OpenContainer( stringContainer );

						string fileName = Path.Combine( storageContainer.Path, stringFilename );
						// FileMode.Create truncates an existing save, so a failure during
						// Serialize can leave a partial file.
						fileStream = File.Open( fileName, FileMode.Create );

						Serialize( fileStream );

						fileStream.Close();

						storageContainer.Dispose();

						saveLoadResult = SaveLoadResult.Complete;
					}
					else
					{
						saveLoadResult = SaveLoadResult.Cancel;
					}
				}
			}
			catch( Exception exception )
			{
				if( fileStream != null ) fileStream.Close();
				if( storageContainer != null ) storageContainer.Dispose();
				saveLoadResult = SaveLoadResult.Exception;
			}

			return saveLoadResult;
		}

		public void Serialize( FileStream stream )
		{
			XmlSerializer serializer = new XmlSerializer( typeof(StageManagerSaveData) );
			StageManagerSaveData data;
			data.score = this.score;
			data.stage = this.stage;
			data.level = this.level;
			serializer.Serialize( stream, data );
		}

		/// <summary>
		/// Restores only the persisted fields. The per-stage stats are not stored, so they are
		/// zeroed to start from a clean stage.
		/// </summary>
		public void Deserialize( FileStream stream )
		{
			XmlSerializer serializer = new XmlSerializer( typeof(StageManagerSaveData) );
			StageManagerSaveData data = (StageManagerSaveData)serializer.Deserialize( stream );

			this.score = data.score;

			this.stage = data.stage;
			this.level = data.level;

			this.turn = 0;
			this.hitPoint = 0;
			this.damageMax = 0;
			this.damageTotal = 0;
			this.stageScore = 0;
		}
	}
}
