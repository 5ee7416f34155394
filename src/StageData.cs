/*
 * Parses comma-separated stage records into StageData values, one per input string, holding days,
 * enemy name, hit points, an attack range and four damage ranges.
 */
using System;
using System.Collections.Generic;

namespace TormeBex
{
    public struct StageData
    {
        public int days;

        public string enemyName;

        public int enemyHitPoint;

        public int enemyAttackLow;

        public int enemyAttackHigh;

        public int[] enemyDamageLow;

        public int[] enemyDamageHigh;

        public static List<StageData> CreateData(List<string> xmlStageData)
        {
            string[] xmlStageDataSplit;

            StageData stageData;
            List<StageData> listStageData = new List<StageData>();
            listStageData.Clear();

            foreach (string xmlData in xmlStageData)
            {
                xmlStageDataSplit = xmlData.Split(',');

                // New arrays are made for every record: the struct is copied into the list, but
                // its arrays are references, so reusing them would make all stored entries share
                // the last record's damage values.
                stageData.enemyDamageLow = new int[4];
                stageData.enemyDamageHigh = new int[4];
                stageData.days = int.Parse(xmlStageDataSplit[0]);
                stageData.enemyName = xmlStageDataSplit[1];
                stageData.enemyHitPoint = int.Parse(xmlStageDataSplit[2]);
                stageData.enemyAttackLow = int.Parse(xmlStageDataSplit[3]);
                stageData.enemyAttackHigh = int.Parse(xmlStageDataSplit[4]);

                for (int count = 0; count < 4; count++)
                {
                    // Damage pairs start at field 5 and alternate low and high. For count 2, low
                    // is field 9 and high is field 10, so a record needs at least 13 fields.
                    stageData.enemyDamageLow[count] = int.Parse(xmlStageDataSplit[5 + count * 2]);
                    stageData.enemyDamageHigh[count] = int.Parse(xmlStageDataSplit[5 + count * 2 + 1]);
                }

                listStageData.Add(stageData);
            }

            return listStageData;
        }
    }
}
