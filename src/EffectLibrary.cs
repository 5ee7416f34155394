/*
 * Spawns pooled visual effects at a given position. Each Publish method writes fixed start and end
 * scales, and sometimes a rotation, into shared scratch vectors. It then takes an object from the
 * cache passed in, initializes it with those vectors, a colour pair, a lifetime in frames and a
 * texture, and appends it to the caller's effect list. Vector3 is a struct, so Initialize receives
 * copies, and reusing the scratch fields on the next call does not disturb objects already
 * published.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace TormeBex
{
	//-----------------------------------------------------------------------------
	// エフェクトライブラリクラス
	//-----------------------------------------------------------------------------
	public class EffectLibrary
	{
		/// <summary>
		/// Scratch values reused by every Publish call; each method overwrites the components it
		/// uses before passing them on.
		/// </summary>
		Vector3 effectRotation = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 effectScaleFrom = new Vector3( 0.0f, 0.0f, 0.0f );
		Vector3 effectScaleTo = new Vector3( 0.0f, 0.0f, 0.0f );

		public void PublishEffect_ID0000( GameCore gameCore, List<GameObjectBase> listEffect, Vector3 position, GameObjectCache gameObjectCacheEffect_ID0000, Texture2D textureEnergyball )
		{
			effectRotation.X = 0.0f;
			effectRotation.Y = 0.0f;
			// A new Z angle is drawn from gameCore.random on each call, with bounds 15 and 165, so
			// repeated spawns are tilted differently.
			effectRotation.Z = gameCore.random.Next( 15, 165 );
			effectScaleFrom.X = 48.0f;
			effectScaleFrom.Y = 0.0f;
			effectScaleFrom.Z = 0.0f;
			effectScaleTo.X = 0.0f;
			effectScaleTo.Y = 128.0f;
			effectScaleTo.Z = 0.0f;

			// The cast requires the cache to hand back a GameObjectEffect_ID0000; any other type
			// throws InvalidCastException here.
			GameObjectEffect_ID0000 effectObject = (GameObjectEffect_ID0000)( gameObjectCacheEffect_ID0000.Get() );
			effectObject.Initialize( gameCore, gameObjectCacheEffect_ID0000, position, effectRotation, effectScaleFrom, effectScaleTo, Vector4.One, Vector4.One, 15, textureEnergyball );
			listEffect.Add( effectObject );
		}

		/// <summary>
		/// Uses the same cache and object type as ID0000 but grows from zero to 256 by 256 over 30
		/// frames, instead of 15.
		/// </summary>
		public void PublishEffect_ID0001( GameCore gameCore, List<GameObjectBase> listEffect, Vector3 position, GameObjectCache gameObjectCacheEffect_ID0000, Texture2D textureEnergyball )
		{
			effectRotation.X = 0.0f;
			effectRotation.Y = 0.0f;
			effectRotation.Z = gameCore.random.Next( 15, 165 );
			effectScaleFrom.X = 0.0f;
			effectScaleFrom.Y = 0.0f;
			effectScaleFrom.Z = 0.0f;
			effectScaleTo.X = 256.0f;
			effectScaleTo.Y = 256.0f;
			effectScaleTo.Z = 0.0f;

			GameObjectEffect_ID0000 effectObject = (GameObjectEffect_ID0000)( gameObjectCacheEffect_ID0000.Get() );
			effectObject.Initialize( gameCore, gameObjectCacheEffect_ID0000, position, effectRotation, effectScaleFrom, effectScaleTo, Vector4.One, Vector4.One, 30, textureEnergyball );
			listEffect.Add( effectObject );
		}

		public void PublishEffect_ID0002( GameCore gameCore, List<GameObjectBase> listEffect, Vector3 position, GameObjectCache gameObjectCacheEffect_ID0001, Texture2D texturePillar )
		{
			effectScaleFrom.X = 250.0f;
			effectScaleFrom.Y = 0.0f;
			effectScaleFrom.Z = 250.0f;
			effectScaleTo.X = 250.0f;
			effectScaleTo.Y = 500.0f;
			effectScaleTo.Z = 250.0f;

			GameObjectEffect_ID0001 effectObject = (GameObjectEffect_ID0001)( gameObjectCacheEffect_ID0001.Get() );
			// Rotation is passed as Vector3.Zero, so effectRotation is neither set nor read here.
			// Over 45 frames the pillar keeps X and Z at 250 while Y rises from 0 toward 500, and
			// the colour fades from all ones to all zeros.
			effectObject.Initialize( gameCore, gameObjectCacheEffect_ID0001, position, Vector3.Zero, effectScaleFrom, effectScaleTo, Vector4.One, Vector4.Zero, 45, texturePillar );
			listEffect.Add( effectObject );
		}
	}
}
