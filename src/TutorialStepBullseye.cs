/*
 * Spawns a bullseye enemy at terrain-top height, placed from the left or right screen side, and
 * advances when a bullseye destroyed event arrives. A static counter numbers each bullseye step
 * that starts, so the first touch in the first two such steps sends a numbered FTUE analytics
 * event.
 */
using UnityEngine;

public class TutorialStepBullseye : TutorialStep
{
    public enum OffsetVerticalType
    {
        TerrainMax
    }
    
    public enum OffsetHorizontalType
    {
        ScreenLeft,
        ScreenRight,
    }
    
    public EnemyTutorialBullseye bullseyePrefab;
    public Vector2 offset = Vector2.zero;
    public OffsetVerticalType verticalOffsetType;
    public OffsetHorizontalType horizontalOffsetType;
    
    /// <summary>
    /// Static, so it counts across all instances and is never reset here. A third step sends no
    /// event.
    /// </summary>
    private static int _tutorialCount = 0;
    
    private bool _deltaDNASent;

    private void Start()
    {
        _tutorialCount++;

        EnemyTutorialBullseye bullseye = Instantiate(bullseyePrefab);
        float x = 0;
        float y = 0;

        switch (verticalOffsetType)
        {
            case OffsetVerticalType.TerrainMax:
            {
                // TerrainMax is the only vertical mode. y is terrainMaxHeight plus offset.y.
                y = Terrain2D.GetTerrain2D().terrainMaxHeight + offset.y;
                break;
            }
        }

        switch (horizontalOffsetType)
        {
            case OffsetHorizontalType.ScreenLeft:
            {
                x = offset.x;
                break;
            }

            case OffsetHorizontalType.ScreenRight:
            {
                // x is an absolute world value. For example, if GetOrtographicSizeWidth returns 8
                // and offset.x is 2, x = 8*2 - 2 = 14.
                x = GameCamera.instance.GetCamera().GetOrtographicSizeWidth() * 2.0f - offset.x;
                break;
            }
        }
        
        bullseye.transform.position = new Vector3(x, y, 0f);
    }

    private void Update()
    {
        if(!_deltaDNASent)
        {
            bool isTouching = ScreenTouchManager.instance.IsTouchingScreen();
        
            if(isTouching)
            {
                switch (_tutorialCount)
                {
                    case 1:
                    {
                        DeltaDNAManager.SendFTUE ("Tutorial_Shoot_1");
                        break;
                    }
                    case 2:
                    {
                        DeltaDNAManager.SendFTUE ("Tutorial_Shoot_2");
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
                
                // Set after any first touch, even when the counter is past two, so touches stop
                // being checked.
                _deltaDNASent = true;
            }
        }
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.instance.onEnemyTutorialBullseyeDestroyed.AddListener (OnEnemyTutorialBullseyeDestroyed);
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.instance.onEnemyTutorialBullseyeDestroyed.RemoveListener (OnEnemyTutorialBullseyeDestroyed);
    }
    
    /// <summary>
    /// Any bullseye destruction ends the step, not only this step's own bullseye.
    /// </summary>
    private void OnEnemyTutorialBullseyeDestroyed()
    {
        NextStep();
    }
}
