/*
 * Builds a flat 6 x 6 map in the battle core shared by the whole process, adds one-tile units that
 * each carry a single melee skill, and checks turn order, path finding, damage, death and the AI
 * against it. Because DllBattleCore.Core is static, every test starts with NewMap, which clears
 * the previous test's room. Each test then keeps the same order of calls: NewMap, AddUnit for
 * every unit, StartBattle, then StartTurn for the unit at the head of the turn table before any
 * move, attack or AI call.
 */
using System.Collections.Generic;
using BattleCoreDll;
using Xunit;

// The battle core's rules as the battle controllers drive them through DllBattleCore.Core: a flat
// 6 x 6 map (CustomMapNavSquare.ConnectBattleCoreDll), units added as the unit classes add them
// (BattleCoreDllAddUnit), then turns, moves, attacks, deaths and the AI.
public class BattleCoreRulesTests
{
    const int Width = 6;
    const int Slash = 1001;         // melee skill: range 1, hits the tile aimed at
    const int SlashFx = 5001;

    static BattleCore Core { get { return DllBattleCore.Core; } }

    /// <summary>
    /// Tiles are numbered row by row, so Tile(3, 2) is 2 * 6 + 3 = 15 and Tile(5, 5) is 35, the
    /// last tile.
    /// </summary>
    static int Tile(int x, int y) { return y * Width + x; }

    // Any stand point other than ATTACKER centres a skill's effect area on the tile aimed at.
    static readonly byte TargetStandard = (byte)((byte)TypeFXAREASTANDARD.FX_AREA_STANDARD.ATTACKER == 0 ? 1 : 0);

    static void NewMap()
    {
        Core.SetErrorLogWrite(false);
        // Clearing the room first drops the units and tiles left over from an earlier test before
        // the new tiles are created.
        Core.ClearRoom();
        Core.CreateTile(Width * Width, Width);
        // Every one of the 36 tiles gets the same data, so no tile is higher than another or
        // blocked by the terrain.
        for (int i = 0; i < Width * Width; i++)
            Core.SetTileData(i, 0, 0, false);
        Core.SetGameMaxTurn(30);
    }

    static void Stat(int id, TypeUNITSTATUS.UNIT_STATUS stat, float value)
    {
        Core.SetHeroTotalState(id, (byte)stat, value);
    }

    // speed fills the action gauge (STATUS_ATB) and is the move range (STATUS_SPEED,
    // UNIT_STATUS_MOVEMENT_RANGE); the stat table may keep them in one slot, so they are kept equal.
    static void AddUnit(int id, byte team, int tile, int speed,
        TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE group = TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY)
    {
        Core.AddHero(id, 100 + id, 0, team, 0, 0, 0, (byte)TypeMONSTERTILESIZE.MONSTER_TILE_SIZE.MONSTER_TILE_SIZE_1x1, 0);
        Stat(id, TypeUNITSTATUS.UNIT_STATUS.STATUS_HP, 100);
        Stat(id, TypeUNITSTATUS.UNIT_STATUS.HP_MAX, 100);
        Stat(id, TypeUNITSTATUS.UNIT_STATUS.PHY_ATK, 30);
        Stat(id, TypeUNITSTATUS.UNIT_STATUS.STATUS_ATB, speed);
        Stat(id, TypeUNITSTATUS.UNIT_STATUS.STATUS_SPEED, speed);
        Stat(id, TypeUNITSTATUS.UNIT_STATUS.UNIT_STATUS_MOVEMENT_RANGE, speed);
        Stat(id, TypeUNITSTATUS.UNIT_STATUS.UNIT_STATUS_ALLOW_ATTACK_DISTANCE, 1);
        Core.AddHeroSkill(id, Slash, (byte)TypeSKILLUSEAREA.SKILL_USE_AREA.TILE, 1,
            (byte)TypeSKILLPICKTYPE.SKILL_PICK_TYPE.SINGLE, (byte)group, 0, 0, 0, 0, 0);
        Core.AddHeroSkillLinkAttack(id, Slash, SlashFx, (byte)TypeFXAREA.FX_AREA.FX_AREA_NONE, TargetStandard, 0);
        // The unit is placed on its start tile last, after its stats and its skill are set.
        Core.DirectTileOnUnitClient(tile, id);
    }

    [Fact]
    public void TurnsFollowTheActionGaugeAndOnlyTheHeadMayStart()
    {
        NewMap();
        AddUnit(1, 0, Tile(0, 0), 9);
        AddUnit(2, 0, Tile(0, 1), 8);
        AddUnit(3, 1, Tile(5, 5), 7);
        AddUnit(4, 1, Tile(5, 4), 6);
        // Speeds 9, 8, 7 and 6 order the table 1, 2, 3, 4.
        Core.StartBattle(0);

        Assert.Equal(4, Core.GetTurnTableCount());
        Assert.Equal(1, Core.GetTurnTableHeroUniqueId(0));
        // Unit 3 is not at the head of the turn table, so its start is refused.
        Assert.False(Core.StartTurn(3));
        Assert.True(Core.StartTurn(1));
        Assert.Equal(0f, Core.GetActionGuage(1));

        var acted = new List<int> { 1 };
        for (int i = 0; i < 3; i++)
        {
            Core.EndTurn(0);
            int next = Core.GetTurnTableHeroUniqueId(0);
            Assert.True(Core.StartTurn(next));
            acted.Add(next);
        }
        // The game turn counter stays at 0 until all four units have acted, and moves to 1 only at
        // the fourth EndTurn.
        Assert.Equal(0, Core.GetGameCurrentTurn(0));
        Core.EndTurn(0);

        Assert.Equal(1, Core.GetGameCurrentTurn(0));
        Assert.Equal(new[] { 1, 2, 3, 4 }, acted.ToArray());
        // -1 here means no team has won yet, since both teams still have units.
        Assert.Equal(-1, Core.VictoryTeam(0));
    }

    [Fact]
    public void MovesFollowGetMovePathAAndStayInsideTheMoveRange()
    {
        NewMap();
        AddUnit(1, 0, Tile(0, 0), 3);
        AddUnit(2, 0, Tile(1, 0), 2);       // ally: can be walked through
        AddUnit(3, 1, Tile(1, 2), 1);       // enemy: blocks
        Core.StartBattle(0);
        Assert.True(Core.StartTurn(1));

        var path = new List<int>();
        Core.GetMovePathA(1, Tile(3, 0), ref path);
        // The ally on (1, 0) does not block the path, so the three-step path runs straight along
        // row 0.
        Assert.Equal(new[] { Tile(1, 0), Tile(2, 0), Tile(3, 0) }, path.ToArray());

        path.Clear();
        Core.GetMovePathA(1, Tile(1, 3), ref path);
        // The enemy on (1, 2) blocks the straight line down column 1, so the path has to go around
        // it. Each step is still one tile, which the loop below checks.
        Assert.Equal(Tile(1, 3), path[path.Count - 1]);
        Assert.DoesNotContain(Tile(1, 2), path);
        for (int i = 1; i < path.Count; i++)
            Assert.Equal(1, Core.GetTileDistance(path[i - 1], path[i]));

        path.Clear();
        Core.GetMovePathA(1, Tile(0, 0), ref path);
        // A path to the unit's own tile has no steps.
        Assert.Empty(path);

        Core.TileOnUnit(Tile(5, 0), 1, true);   // five steps, move range 3: refused
        Assert.Equal(Tile(0, 0), Core.GetHeroTileIdx(1));
        Core.TileOnUnit(Tile(1, 0), 1, true);   // ally's tile: refused
        Assert.Equal(Tile(0, 0), Core.GetHeroTileIdx(1));
        Core.TileOnUnit(Tile(3, 0), 1, true);
        Assert.Equal(Tile(3, 0), Core.GetHeroTileIdx(1));
        // Undo puts the unit back on the tile where its turn started.
        Core.UndoTileOnUnit(1);
        Assert.Equal(Tile(0, 0), Core.GetHeroTileIdx(1));
    }

    [Fact]
    public void AnAttackLowersTheTargetsHpOnlyWithinTheSkillRange()
    {
        NewMap();
        AddUnit(1, 0, Tile(2, 2), 3);
        AddUnit(2, 1, Tile(3, 2), 2);
        AddUnit(3, 1, Tile(5, 5), 1);
        Core.StartBattle(0);
        Assert.True(Core.StartTurn(1));

        // IsAttackClient returns the tile to hit, here 15, when the target is in range, and -1
        // when it is not: unit 3 is many tiles away and the skill reaches 1.
        Assert.Equal(Tile(3, 2), Core.IsAttackClient(1, 2, Slash));
        Assert.Equal(-1, Core.IsAttackClient(1, 3, Slash));
        Assert.Equal(2, Core.SearchTarget(1, Slash));

        // A hit aimed outside the skill's range is refused and leaves the target's HP unchanged.
        Assert.False(Core.StartDamageProcess(1, Slash, Tile(5, 5)));
        Assert.Equal(100f, Core.GetCurrentHp(3));

        Assert.True(Core.StartDamageProcess(1, Slash, Tile(3, 2)));
        // attack 30 against no defence: 30 * 100 / 100, doubled with no damage reduction
        Assert.Equal(40f, Core.GetCurrentHp(2));
        Assert.Equal(100f, Core.GetCurrentHp(1));
        Assert.False(Core.GetOwnerHit());
        Assert.Equal(1, Core.GetDamageTargetCount());
        Assert.Equal(2, Core.GetDamageTargetUniqueID(0));
        Assert.Equal(1, Core.GetTargetDamageCount(2));
        // This selects target 2's first damage record, so the value read next is that hit's 60,
        // the same amount that took the HP from 100 to 40.
        Core.FixedTargetDamage(2, 0);
        Assert.Equal(60f, Core.GetTargetDamageValue());
        Assert.Equal((byte)PublicCore_DamageFlag.PHYDAMAGE, Core.GetTargetDamageTypeValue());
    }

    [Fact]
    public void ProcessDieFreesTheTileLeavesTheTurnTableAndDecidesTheBattle()
    {
        NewMap();
        AddUnit(1, 0, Tile(2, 2), 3);
        AddUnit(2, 1, Tile(3, 2), 2);
        Core.StartBattle(0);
        Assert.True(Core.StartTurn(1));

        Assert.True(Core.StartDamageProcess(1, Slash, Tile(3, 2)));
        // Each hit takes 60: the first leaves 40, and the second would go below zero, so the HP
        // stops at 0.
        Assert.True(Core.StartDamageProcess(1, Slash, Tile(3, 2)));
        Assert.Equal(0f, Core.GetCurrentHp(2));
        Assert.True(Core.IsDead(2));

        Core.ProcessDie(2);
        Assert.Equal(-1, Core.GetHeroTileIdx(2));
        // Once ProcessDie has freed the dead unit's tile, the attacker can step onto it.
        Core.TileOnUnit(Tile(3, 2), 1, true);
        Assert.Equal(Tile(3, 2), Core.GetHeroTileIdx(1));

        // Ending the turn removes the dead unit from the turn table, and team 0, the only team
        // left, is reported as the winner.
        Core.EndTurn(0);
        Assert.Equal(1, Core.GetTurnTableCount());
        Assert.Equal(1, Core.GetTurnTableHeroUniqueId(0));
        Assert.Equal(0, Core.VictoryTeam(0));
        Assert.Equal(3, Core.VictoryAchievement(0));
    }

    [Fact]
    public void UpdateAIMovesTowardTheNearestEnemyAndAttacksWhenInReach()
    {
        // These three cases give both units the all-range-enemy group. They differ only in the
        // enemy's distance: 5, 4 and 1 tiles along row 0.
        var aiGroup = TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SKILL_GROUP_TYPE_ALL_RANGE_ENEMY;

        // Out of reach: walks its full move range along the way to the enemy, no attack.
        NewMap();
        AddUnit(1, 0, Tile(0, 0), 3, aiGroup);
        AddUnit(2, 1, Tile(5, 0), 2, aiGroup);
        Core.StartBattle(0);
        Assert.True(Core.StartTurn(1));
        Core.UpdateAI(1);
        Assert.True(Core.GetUpdateAIMove(1));
        Assert.Equal(-1, Core.GetUpdateAIAttackSkillId(1));
        // With the enemy 5 tiles away and a move range of 3, the unit moves to (3, 0). It is still
        // 2 tiles short of the skill's reach of 1, so no skill is chosen.
        Assert.Equal(3, Core.GetAIMovePathCount(1));
        Assert.Equal(new[] { Tile(1, 0), Tile(2, 0), Tile(3, 0) },
            new[] { Core.GetAIMovePathIndex(1, 0), Core.GetAIMovePathIndex(1, 1), Core.GetAIMovePathIndex(1, 2) });
        Assert.Equal(Tile(3, 0), Core.GetHeroTileIdx(1));
        Assert.Equal(100f, Core.GetCurrentHp(2));

        // Reachable after a move: moves next to the enemy and strikes.
        NewMap();
        AddUnit(1, 0, Tile(0, 0), 3, aiGroup);
        AddUnit(2, 1, Tile(4, 0), 2, aiGroup);
        Core.StartBattle(0);
        Assert.True(Core.StartTurn(1));
        Core.UpdateAI(1);
        Assert.True(Core.GetUpdateAIMove(1));
        // With the enemy 4 tiles away, three steps end beside it on (3, 0), and the strike takes
        // its HP from 100 to 40.
        Assert.Equal(Slash, Core.GetUpdateAIAttackSkillId(1));
        Assert.Equal(Tile(3, 0), Core.GetHeroTileIdx(1));
        Assert.Equal(40f, Core.GetCurrentHp(2));

        // Already adjacent: attacks in place.
        NewMap();
        AddUnit(1, 0, Tile(3, 0), 3, aiGroup);
        AddUnit(2, 1, Tile(4, 0), 2, aiGroup);
        Core.StartBattle(0);
        Assert.True(Core.StartTurn(1));
        Core.UpdateAI(1);
        // Already beside the enemy, the unit does not move, and its path stays empty.
        Assert.False(Core.GetUpdateAIMove(1));
        Assert.Equal(0, Core.GetAIMovePathCount(1));
        Assert.Equal(Slash, Core.GetUpdateAIAttackSkillId(1));
        Assert.Equal(40f, Core.GetCurrentHp(2));
    }
}
