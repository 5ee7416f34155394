/*
 * Enums shared by the scenario player and stage manager: image motion curves, scenario
 * termination, step kinds, image fade states and stage events.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TormeBex
{
    public enum ImageMotionCurve
    {
        Linear,
        Cos,
        Sin
    }

    public enum ScenarioReturnVal
    {
        None,
        Terminate
    }

    public enum ScenarioStatus
    {
        Command,
        Image,
        Text,
        Waittime,
        Waitkeypress,
        TrialEnd,
        ExpansionCommand
    }

    public enum ScenarioImageStatus
    {
        None,
        Show,
        Fadein,
        Fadeout
    }

    /// <summary>
    /// Event ids passed to the stage manager's OnEvent; TaskScenarioBattleBegin sends GetStageNo
    /// with argument 0 and uses the returned int as a chapter index.
    /// </summary>
    public enum StageEvent
    {
        Initialize,
        StageClear,
        GetScore,
        SetStageNo,
        GetStageNo,
        SetLevel,
        GetLevel,
        ResetStageData,
        SetTurn,
        GetTurn,
        SetHitPoint,
        GetHitPoint,
        SetDamage,
        GetDamageMax,
        GetDamageAvg,
        GetStageScore,
        StageEnd
    }
}
