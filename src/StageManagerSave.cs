using System;
using System.Xml.Serialization;

namespace TormeBex
{
    /// <summary>
    /// Saved stage progress (score, stage, level) and the outcomes of a save or load attempt.
    /// </summary>
    public struct StageManagerSaveData
    {
        public int score;
        public int stage;
        public int level;
    }

    public enum SaveLoadResult
    {
        None,
        Complete,
        Cancel,
        FileNotFound,
        Exception
    }
}
