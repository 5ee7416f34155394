/*
 * Parses comma-separated lines into MagicData records, one per line: a name, a shuffle time, four
 * attack values, four interfere values and a 25-entry pattern, so each line needs at least 35
 * fields. A short line or a field that is not an integer makes indexing or int.Parse throw, and
 * the whole list is lost.
 */
using System;
using System.Collections.Generic;

namespace TormeBex
{
	public struct MagicData
	{
		public string name;
		public int shuffleTime;
		public int[] attack;
		public int[] interfere;
		public int[] pattern;

		public static List<MagicData> CreateData( List<string> xmlMagicData )
		{
			List<MagicData> magicData = new List<MagicData>();
			MagicData readLine;
			String[] splitString;

			int magicAttrIndex, tableIndex;

			magicData.Clear();
			foreach( string line in xmlMagicData ) {
				splitString = line.Split( ',' );
				
				// New arrays are made for every line because the struct added to the list holds
				// array references. Reusing one set of arrays would make every entry share the
				// last line's values.
				readLine.attack = new int[4];
				readLine.interfere = new int[4];
				readLine.pattern = new int[25];

				readLine.name = splitString[0];
				readLine.shuffleTime = int.Parse( splitString[1] );

				for( magicAttrIndex = 0 ; magicAttrIndex < 4 ; magicAttrIndex ++ ) {
					readLine.attack[magicAttrIndex] = int.Parse(splitString[2+magicAttrIndex]);
				}
				for( magicAttrIndex = 0 ; magicAttrIndex < 4 ; magicAttrIndex ++ ) {
					readLine.interfere[magicAttrIndex] = int.Parse(splitString[6+magicAttrIndex]);
				}
				for( tableIndex=0 ; tableIndex<25 ; tableIndex++ ) {
					readLine.pattern[tableIndex] = int.Parse(splitString[10+tableIndex]);
				}

				magicData.Add( readLine );
			}

			return magicData;
		}
	}

}
