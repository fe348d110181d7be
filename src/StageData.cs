/*
 * Describes one playable stage as an editor-created asset that is either a campaign stage or a
 * special event, plus an ordered list of enemy groups. The type field picks which sub-record is
 * read, and most methods branch through IsCampaign and IsSpecialEvent, returning an empty or
 * neutral value otherwise. The enemy list is summed for length, duration, counts, coins and
 * health, and split into squadrons at groups flagged isNewSquadron. A player DPS compared against
 * dpsRequired selects a tier that scales enemy health, the DeltaDNA methods build analytics
 * strings, and CheckErrors gathers authoring messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Campaign placement of a stage; region and order feed the progress lookup, the label, the seed
/// and validation, which requires both to be positive. mission1 is treated as the main mission, and
/// CheckErrors requires mission2 and mission3 to be set.
/// </summary>
[System.Serializable]
public class StageCampaign
{
    public int region = 0;
    public int order = 0;

    public StageMission mission1;
    public StageMission mission2;
    public StageMission mission3;
}

/// <summary>
/// Special-event placement of a stage with a single main mission; energyCost doubles as the
/// analytics difficulty, and CheckErrors flags numPrizes or energyCost values of zero or below.
/// </summary>
[System.Serializable]
public class StageSpecialEvent
{
    public StageMission mission;
    public SpecialEventData specialEvent;
    public int energyCost = 1;
    public int numPrizes = 1;
}

/// <summary>
/// The type field selects whether campaign or specialEvent is consulted; both sub-records are
/// created with the asset.
/// </summary>
[CreateAssetMenu(menuName = "Data/Stage", fileName = "Stage", order = 1)]
public class StageData : ScriptableObject
{
    public enum StageType
    {
        Campaign = 0,
        SpecialEvent = 1

    }

    /// <summary>
    /// Tiers run from a player comfortably above the required DPS (Easy) to one far below it
    /// (Extreme); GetDPSDifficulty holds the cutoffs.
    /// </summary>
    public enum DPSDifficultyType
    {
        Easy = 0,
        Normal = 1,
        Hard = 2,
        Extreme = 3
    }

    /// <summary>
    /// Result of GetDPSDifficulty, a new instance per call carrying the tier, its display name and
    /// color, and the health factor used by GetEnemyHealthMultiplier.
    /// </summary>
    public class DPSDifficulty
    {
        public DPSDifficultyType type;
        public Color color;
        public string localizedName;
        public float enemyHealthMult = 1.0f;
    }

    public float difficulty = 0;
    /// <summary>
    /// Baseline DPS for the stage; GetDPSDifficulty derives its tier cutoffs from it and
    /// GetEnemyHealthMultiplier scales half of it by the tier factor.
    /// </summary>
    public int dpsRequired = 0;

    public AudioManager.MusicGame music = AudioManager.MusicGame.Game01;

    public ParallaxData parallax;
    public TutorialHUD tutorial;

    public StageType type = StageType.Campaign;
    public StageCampaign campaign = new StageCampaign();
    public StageSpecialEvent specialEvent = new StageSpecialEvent();

    /// <summary>
    /// Counted only by GetTotalLength, not by GetApproxDuration.
    /// </summary>
    public int startOffset = 20; // tiempo de espera antes de enemigos
    public List<StageEnemyGroup> enemies = new List<StageEnemyGroup>();

    // Squadrons random
    public bool generateRandomSquadrons = false;
    /// <summary>
    /// When generateRandomSquadrons is set, GetNumSquadrons returns this value directly instead of
    /// counting squadrons in enemies.
    /// </summary>
    public int numRandomSquadrons = 5;
    public List<StageEnemyGroup> randomEnemies = new List<StageEnemyGroup>();

    public bool IsCampaign()
    {
        return ( type == StageType.Campaign );
    }

    public bool IsSpecialEvent()
    {
        return ( type == StageType.SpecialEvent );
    }

    /// <summary>
    /// Keyed by the campaign region and order, whatever the stage type.
    /// </summary>
    public PlayerStats.StageCampaignProgress GetCampaignProgress()
    {
        return PlayerStats.instance.GetStageCampaignProgress( campaign.region, campaign.order );
    }

    /// <summary>
    /// Campaign stages show the localized text for the key Stage, a space and the order number;
    /// special events use the event's own localized name.
    /// </summary>
    public string GetLocalizedName()
    {
        if ( IsCampaign() )
        {
            return SmartLocalization.LanguageManager.Instance.GetTextValue( "Stage" ) + " " + campaign.order;
        }
        else if ( IsSpecialEvent() )
        {
            return specialEvent.specialEvent.GetLocalizedName();
        }

        return string.Empty;            
    }

    /// <summary>
    /// Cutoffs are floored fractions of dpsRequired tested from easiest down, so higher player DPS
    /// means an easier tier. With dpsRequired 1000 the cutoffs are 1200, 850 and 600: dps 1300 is
    /// Easy, 900 Normal, 700 Hard and 500 Extreme. When dpsRequired is 0 every cutoff is 0, so any
    /// non-negative dps is Easy.
    /// </summary>
    public DPSDifficulty GetDPSDifficulty( int dps )
    {            
        int dpsExtreme = Mathf.FloorToInt( dpsRequired * 0.60f );
        int dpsHard = Mathf.FloorToInt( dpsRequired * 0.85f );
        int dpsEasy = Mathf.FloorToInt( dpsRequired * 1.20f );

        DPSDifficultyType dpsType = DPSDifficultyType.Normal;
        if ( dps >= dpsEasy )
        {
            dpsType = DPSDifficultyType.Easy;
        }
        else if ( dps >= dpsHard )
        {
            dpsType = DPSDifficultyType.Normal;
        }
        else if ( dps >= dpsExtreme )
        {
            dpsType = DPSDifficultyType.Hard;
        }
        else
        {
            dpsType = DPSDifficultyType.Extreme;
        }

        // Easy and Normal leave health unscaled; Hard and Extreme raise it by 30% and 50%.
        DPSDifficulty dpsDifficulty = new DPSDifficulty();
        dpsDifficulty.type = dpsType;

        switch( dpsType )
        {
            case DPSDifficultyType.Easy:
            {
                dpsDifficulty.enemyHealthMult = 1.00f;
                dpsDifficulty.localizedName = SmartLocalization.LanguageManager.Instance.GetTextValue( "StageEasy" );
                dpsDifficulty.color = ColorConverter.HexToColor( "57A100FF" );
                break;
            }

            case DPSDifficultyType.Normal:
            {
                dpsDifficulty.enemyHealthMult = 1.00f;
                dpsDifficulty.localizedName = SmartLocalization.LanguageManager.Instance.GetTextValue( "StageNormal" );
                dpsDifficulty.color = ColorConverter.HexToColor( "E8B300FF" );
                break;
            }

            case DPSDifficultyType.Hard:
            {
                dpsDifficulty.enemyHealthMult = 1.30f;
                dpsDifficulty.localizedName = SmartLocalization.LanguageManager.Instance.GetTextValue( "StageHard" );
                dpsDifficulty.color = ColorConverter.HexToColor( "C90000FF" );
                break;
            }

            case DPSDifficultyType.Extreme:
            {
                dpsDifficulty.enemyHealthMult = 1.50f;
                dpsDifficulty.localizedName = SmartLocalization.LanguageManager.Instance.GetTextValue( "StageExtreme" );
                dpsDifficulty.color = ColorConverter.HexToColor( "9500D6FF" );
                break;
            }
        }

        return dpsDifficulty;
    }

    /// <summary>
    /// Returns half of dpsRequired times the tier factor, floored; the player's DPS only chooses
    /// the tier. With dpsRequired 1000, a Hard player gets floor(1000 * 0.5 * 1.3) = 650 and an
    /// Easy or Normal one gets 500.
    /// </summary>
    public int GetEnemyHealthMultiplier( int playerDPS )
    {
        DPSDifficulty dpsDif = GetDPSDifficulty( playerDPS );
        return Mathf.FloorToInt( dpsRequired * 0.50f * dpsDif.enemyHealthMult );
    }

#region DeltaDNA

    /// <summary>
    /// Category token for the analytics name, one per stage type.
    /// </summary>
    public string GetDeltaDNACategory()
    {
        if ( IsCampaign() )
        {
            return "historia";
        }
        else if ( IsSpecialEvent() )
        {
            return "evento";
        }
        return string.Empty;
    }

    /// <summary>
    /// Campaign stages use mission1; a type that is neither returns null, which CheckErrors
    /// reports.
    /// </summary>
    public StageMission GetMainMission()
    {
        if ( IsCampaign() )
        {
            return campaign.mission1;
        }
        else if ( IsSpecialEvent() )
        {
            return specialEvent.mission;
        }
        return null;
    }

    /// <summary>
    /// Boss is checked before bomb, so a mission flagged as both reports the boss token; anything
    /// else counts as survival.
    /// </summary>
    public string GetDeltaDNAGoalType()
    {
        StageMission mainMission = GetMainMission();
        if ( mainMission.data.isBossMission )
        {
            return "jefe";
        }
        else if ( mainMission.data.isDefuseBombMission )
        {
            return "bomba";
        }
        return "supervivencia";
    }

    /// <summary>
    /// Same order as the goal type: a fixed 100 for bosses, the mission's arg1 for bombs, and
    /// otherwise the squadron count from GetNumSquadrons.
    /// </summary>
    public int GetDeltaDNAGoalTarget()
    {
        StageMission mainMission = GetMainMission();
        if ( mainMission.data.isBossMission )
        {
            return 100;
        }
        else if ( mainMission.data.isDefuseBombMission )
        {
            return mainMission.arg1;
        }
        return GetNumSquadrons();
    }

    /// <summary>
    /// Campaign stages always report 1; special events report their energy cost.
    /// </summary>
    public int GetDeltaDNADifficulty()
    {
        if ( IsCampaign() )
        {
            return 1;
        }
        else if ( IsSpecialEvent() )
        {
            return specialEvent.energyCost;
        }
        return 1;
    }

    /// <summary>
    /// Campaign label is region-order, so region 2 and order 5 give "2-5"; special events use the
    /// event ident.
    /// </summary>
    public string GetDeltaDNALabel()
    {
        if ( IsCampaign() )
        {
            return string.Format( "{0}-{1}", campaign.region, campaign.order );
        }
        else if ( IsSpecialEvent() )
        {
            return specialEvent.specialEvent.ident;
        }
        return string.Empty;
    }

    /// <summary>
    /// Joins five parts with underscores, formatting the bool by its ToString, so a first boss
    /// attempt on campaign stage 2-5 yields "historia_1_False_jefe_2-5".
    /// </summary>
    public string GetDeltaDNAName( bool previouslyCompleted )
    {
        string category = GetDeltaDNACategory();
        string label = GetDeltaDNALabel();
        int difficulty = GetDeltaDNADifficulty();
        string goalType = GetDeltaDNAGoalType();
        return string.Format( "{0}_{1}_{2}_{3}_{4}", category, difficulty, previouslyCompleted, goalType, label );
    }

#endregion

    /// <summary>
    /// Static, so one assumed speed is shared by every stage when converting group length to
    /// seconds.
    /// </summary>
    static public float avgSpeed = 7;

    /// <summary>
    /// Sums each group's length divided by avgSpeed as floats and truncates once at the end;
    /// lengths 35 and 21 give 5 + 3 = 8.
    /// </summary>
    public int GetApproxDuration()
    {
        float duration = 0;
        for ( int i = 0; i < enemies.Count; i++ )
        {
            StageEnemyGroup group = enemies[i];
            duration += ( group.length / avgSpeed );
        }
        return (int)duration;
    }

    /// <summary>
    /// Sums num rather than counting groups, so two groups of 3 enemies of the type give 6.
    /// </summary>
    public int GetNumEnemiesByType( Enemy.Type type )
    {
        int count = 0;
        for ( int i = 0; i < enemies.Count; i++ )
        {
            StageEnemyGroup group = enemies[i];
            if ( group.type == type )
            {
                count += group.num;
            }
        }
        return count;
    }

    /// <summary>
    /// Each group adds its type's healthFactor times num, truncated per group. Unless
    /// includeNonTargetEnemies is true, a group is skipped when the first prefab of its type has an
    /// Enemy component that cannot be targeted; types with no prefabs are counted.
    /// </summary>
    public int GetTotalEnemyHealthUnits( bool includeNonTargetEnemies = false )
    {
        int health = 0;
        for ( int i = 0; i < enemies.Count; i++ )
        {
            StageEnemyGroup group = enemies[i];
            EnemyData enemyData = InventoryData.instance.GetEnemyByType( group.type );

            if ( includeNonTargetEnemies == false && enemyData.prefabs.Length > 0 )
            {
                Enemy enemy = enemyData.prefabs[0].GetComponent<Enemy>();
                if ( enemy != null && enemy.canBeTargeted == false )
                    continue;
            }
                    
            health += (int)( enemyData.healthFactor * group.num );
        }
        return health;
    }

    /// <summary>
    /// The multiplier is taken at the stage's own dpsRequired, which falls in the Easy or Normal
    /// tier, both with factor 1.0, so this equals units times floor(dpsRequired * 0.5).
    /// </summary>
    public int GetTotalEnemyHealth()
    {
        return GetTotalEnemyHealthUnits() * GetEnemyHealthMultiplier( dpsRequired );
    }

    /// <summary>
    /// Coins per type times num; groups whose type belongs to either water group are left out
    /// unless includeWaterEnemies is true.
    /// </summary>
    public int GetTotalEnemyMoney( bool includeWaterEnemies = false )
    {
        int money = 0;
        for ( int i = 0; i < enemies.Count; i++ )
        {
            StageEnemyGroup group = enemies[i];
            EnemyData enemyData = InventoryData.instance.GetEnemyByType( group.type );
            if ( includeWaterEnemies == false &&
                ( enemyData.group == Enemy.GroupType.WaterPassthrough || enemyData.group == Enemy.GroupType.WaterStay ) )
                continue;
            
            money += enemyData.coins * group.num;
        }
        return money;
    }

    /// <summary>
    /// Starts from startOffset, so an empty enemy list returns startOffset alone.
    /// </summary>
    public int GetTotalLength()
    {
        int length = startOffset;
        for ( int i = 0; i < enemies.Count; i++ )
        {
            length += enemies[i].length;
        }
        return length;
    }

    /// <summary>
    /// Counts enemies by num across all groups, regardless of type or targetability.
    /// </summary>
    public int GetTotalEnemies()
    {
        int count = 0;
        for ( int i = 0; i < enemies.Count; i++ )
        {
            count += enemies[ i ].num;
        }
        return count;
    }

    /// <summary>
    /// The first group always opens a squadron, so the count starts at 1 and the loop at index 1;
    /// each later isNewSquadron flag adds one. An empty list still returns 1.
    /// </summary>
    public int GetNumSquadrons()
    {
        if ( generateRandomSquadrons )
            return numRandomSquadrons;

        int count = 1;
        for ( int i = 1; i < enemies.Count; i++ )
        {
            if ( enemies[i].isNewSquadron )
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// A squadron runs from one flagged group up to the next; its rate is summed healthFactor times
    /// num over summed length. A flag is ignored while the running length is 0, so zero-length
    /// groups merge into the next squadron. Groups (factor 2, num 3, length 10) then a new squadron
    /// (factor 1, num 4, length 4) give rates 0.6 and 1.0, so the max is 1.0 before scaling.
    /// </summary>
    public float GetMaxSquadronHealthPerSecond( bool useHealthMult = true )
    {
        float avgHealth = 0;
        float avgTime = 0;

        float maxHealthSecond = 0.0f;
        for ( int i = 0; i < enemies.Count; i++ )
        {
            StageEnemyGroup group = enemies[ i ];

            if ( group.isNewSquadron && ( avgTime > 0.0f ) )
            {
                float avgHealthSecond = avgHealth / avgTime;
                maxHealthSecond = Mathf.Max( avgHealthSecond, maxHealthSecond );

                avgHealth = 0.0f;
                avgTime = 0.0f;
            }

            avgHealth += InventoryData.instance.GetEnemyByType( group.type ).healthFactor * group.num;
            avgTime += group.length;
        }

        // Closes the last squadron, which no later flag ends.
        if ( avgTime > 0.0f )
        {
            float avgHealthSecond = avgHealth / avgTime;
            maxHealthSecond = Mathf.Max( avgHealthSecond, maxHealthSecond );

            avgHealth = 0.0f;
            avgTime = 0.0f;
        }

        // Scales by the multiplier at dpsRequired, the same factor GetTotalEnemyHealth uses.
        if ( useHealthMult )
        {
            maxHealthSecond *= GetEnemyHealthMultiplier( dpsRequired );
        }

        return maxHealthSecond;
    }

    /// <summary>
    /// Same squadron split as GetMaxSquadronHealthPerSecond, but the rates are summed and divided
    /// by the squadron count; rates 0.6 and 1.0 give 0.8 before scaling. Returns 0 when no squadron
    /// has positive length, including an empty list.
    /// </summary>
    public float GetAvgSquadronHealthPerSecond( bool useHealthMult = true )
    {
        float avgHealth = 0;
        float avgTime = 0;

        float avgHealthSecond = 0.0f;
        int squadrons = 0;
        for ( int i = 0; i < enemies.Count; i++ )
        {
            StageEnemyGroup group = enemies[ i ];

            if ( group.isNewSquadron && ( avgTime > 0.0f ) )
            {
                avgHealthSecond += avgHealth / avgTime;
                squadrons++;
                
                avgHealth = 0.0f;
                avgTime = 0.0f;
            }

            avgHealth += InventoryData.instance.GetEnemyByType( group.type ).healthFactor * group.num;
            avgTime += group.length;
        }

        if ( avgTime > 0.0f )
        {
            avgHealthSecond += avgHealth / avgTime;
            squadrons++;
        }

        if ( useHealthMult )
        {
            avgHealthSecond *= GetEnemyHealthMultiplier( dpsRequired );
        }

        if ( squadrons > 0 )
        {
            return avgHealthSecond / squadrons;
        }

        return 0.0f;
    }

    /// <summary>
    /// Every problem found is appended as a line starting with a newline, so an empty string means
    /// no check failed. The main-mission checks stop at the first match in the order null mission,
    /// null data, time, bomb, boss.
    /// </summary>
    public string CheckErrors()
    {
        StageData stage = this;
        StageMission mainMission = stage.GetMainMission();
        string errors = string.Empty;

        if ( mainMission == null )
        {
            errors += "\nMisión principal nula";

        }
        else if ( mainMission.data == null )
        {
            errors += "\nDatos de misión nulos";            

        }
        else if ( mainMission.data.isTimeMission )
        {
            if ( mainMission.arg1 <= 0 )
            {
                errors += "\nTiempo no definido";
            }
        }
        else if ( mainMission.data.isDefuseBombMission )
        {
            if ( mainMission.arg1 <= 0 )
            {
                errors += "\nBombas no definidas";
            }
            else
            {
                // Counts wooden surprise-box groups holding a defuser item, one per group
                // regardless of num; two such groups against an arg1 of 3 reports one missing.
                int neededDefusers = mainMission.arg1;
                int numDefusers = 0;

                for ( int i = 0; i < stage.enemies.Count; i++ )
                {
                    StageEnemyGroup group = stage.enemies[i];
                    if ( group.type == Enemy.Type.SurpriseBoxWood &&
                        group.extraData.type == Enemy.ExtraData.Type.ItemDefuser )
                    {
                        numDefusers++;
                    }
                }

                if ( numDefusers < neededDefusers )
                {
                    errors += string.Format( "\nNúmero de desactivadores insuficiente (faltan {0})", ( neededDefusers - numDefusers ) );
                }
            }
        }
        else if ( mainMission.data.isBossMission )
        {
            if ( mainMission.arg1 <= 0 )
            {
                errors += "\nBoss no definido";
            }
        }

        if ( stage.IsCampaign() )
        {
            if ( stage.campaign.mission2 == null || stage.campaign.mission3 == null )
            {
                errors += "\nMisiones secundarias no definidas";
            }

            if ( stage.campaign.order <= 0 || stage.campaign.region <= 0 )
            {
                errors += "\nRegión ó orden de fase incorrecto";
            }
        }
        else if ( stage.IsSpecialEvent() )
        {
            if ( stage.specialEvent == null )
            {
                errors += "\nEvento special no definido";
            }

            if ( stage.specialEvent.mission == null )
            {
                errors += "\nMisión no definida";
            }

            if ( stage.specialEvent.numPrizes <= 0 )
            {
                errors += "\nNúmero de premios no definido";
            }

            if ( stage.specialEvent.energyCost <= 0 )
            {
                errors += "\nEnergía no definida";
            }
        }

        // extraData.value is parsed as an integer, and text that fails to parse leaves 0, so such
        // boxes are reported like a zero value. Only wooden surprise boxes with grenade, health or
        // vehicle items are checked.
        for ( int i = 0; i < stage.enemies.Count; i++ )
        {
            StageEnemyGroup group = stage.enemies[i];
            int extraData = 0;
            int.TryParse( group.extraData.value, out extraData );

            if ( group.type == Enemy.Type.SurpriseBoxWood )
            {
                switch ( group.extraData.type )
                {
                    case Enemy.ExtraData.Type.ItemGrenade:
                    {
                        if ( extraData <= 0 )
                        {
                            errors += "\nNúmero de bombas no definidas en caja " + i;
                        }
                        break;
                    }

                    case Enemy.ExtraData.Type.ItemHealth:
                    {
                        if ( extraData <= 0 )
                        {
                            errors += "\nNúmero de vidas no definidas en caja " + i;
                        }
                        break;
                    }

                    case Enemy.ExtraData.Type.ItemVehicle:
                    {
                        if ( extraData <= 0 )
                        {
                            errors += "\nVehículo no definido en " + i;
                        }
                        break;
                    }
                }
            }
        }
        return errors;
    }

    /// <summary>
    /// Campaign seed is region times 100 plus order, so region 3 order 7 gives 307; special events
    /// sum Char.GetNumericValue over each character of the ident. Any other type gives 0.
    /// </summary>
    public int GetRandomSeed()
    {
        if ( IsCampaign() )
        {
            return campaign.region * 100 + campaign.order;
        }
        else if ( IsSpecialEvent() )
        {
            string ident = specialEvent.specialEvent.ident;
            int seed = 0;
            for ( int i = 0; i < ident.Length; i++ )
            {
                seed += (int)Char.GetNumericValue( ident, i );
            }

            return seed;
        }

        return 0;
    }
}
