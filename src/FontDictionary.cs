/*
 * Builds a lookup from string keys to texture glyph locations parsed from comma-separated "id,u,v"
 * strings, and copies an entry out on request, with textureID -1 for unknown keys.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace TormeBex
{
	public class FontDictionary
	{
		System.Collections.Hashtable fontDictionary = new System.Collections.Hashtable();

		public FontDictionary(System.Collections.Generic.Dictionary<string, string> fontDictionary)
		{
			FontDictionaryData fontDictionaryData;
			string[] fields;
			foreach (System.Collections.Generic.KeyValuePair<string, string> keyValueItem in fontDictionary)
			{
				// For a value "3,16,32" this stores textureID 3, textureU 16 and textureV 32;
				// fewer than three fields, or non-numeric text, throws. Entries are stored boxed,
				// so reusing the one local struct on each pass is fine.
				fields = keyValueItem.Value.Split(',');
				fontDictionaryData.textureID = int.Parse(fields[0]);
				fontDictionaryData.textureU = int.Parse(fields[1]);
				fontDictionaryData.textureV = int.Parse(fields[2]);
				this.fontDictionary[keyValueItem.Key] = fontDictionaryData;
			}
		}
		public void GetFontDictionaryData(string key, out FontDictionaryData fontDictionaryDataOut)
		{
			// The Hashtable indexer gives null for a missing key; callers can test for textureID
			// -1.
			if (fontDictionary[key] == null)
			{
				fontDictionaryDataOut.textureID = -1;
				fontDictionaryDataOut.textureU = 0;
				fontDictionaryDataOut.textureV = 0;
				return;
			}
			FontDictionaryData fontDictionaryData = (FontDictionaryData)fontDictionary[key];
			fontDictionaryDataOut.textureID = fontDictionaryData.textureID;
			fontDictionaryDataOut.textureU = fontDictionaryData.textureU;
			fontDictionaryDataOut.textureV = fontDictionaryData.textureV;
		}
	}
}
