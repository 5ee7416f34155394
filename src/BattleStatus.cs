/*
 * Declares per-character battle data (hit points, attack and damage arrays, a visibility flag and
 * an integer magic list) and the states a battle step can be in.
 */
using System.Collections.Generic;

namespace TormeBex
{
    public struct CharacterStatus
    {
        // ヒットポイント
        public int hitPoint;

        // 攻撃
        public int[] attack;

        // ダメージ
        public int[] damage;

        // 表示
        public bool display;

        // リストマジック
        public List<int> listMagic;
    }

    public enum BattleStatus
    {
        None,
        KeyWait,
        BattleStart,
        BattleFinish,
        TurnEnd,
        MagicListCheck,
        PlayerAttack,
        PlayerDeadCheck,
        EnemyAttack,
        EnemyDeadCheck,
        BattleSkip
    }
}
