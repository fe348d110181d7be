/*
 * Spawns a buoy above the view, shows the touching or notTouching indicator from the current touch
 * state, and advances when the buoy is picked. isTouchOk decides whether holding or releasing the
 * screen is the wanted action. It flips which indicator shows and selects which analytics event is
 * sent on pickup.
 */
using UnityEngine;

public class TutorialStepTouchScreen : TutorialStep
{
    public enum OffsetHorizontalType
    {
        ScreenLeft,
        ScreenRight,
    }
    
    public Transform touching;
    public Transform notTouching;
    public Transform buoyPrefab;
    public OffsetHorizontalType horizontalOffsetType;
    public float offsetX;
    public bool isTouchOk = true;

    private bool _deltaDNASent;

    private void Start()
    {
        float x = 0;
        // y is twice the orthographic size plus 3 in world units. For example, a size of 5 puts
        // the buoy at y 13.
        float y = GameCamera.instance.GetCamera().orthographicSize*2.0f + 3.0f;
        
        switch (horizontalOffsetType)
        {
        case OffsetHorizontalType.ScreenLeft:
        {
            x = offsetX;
            break;
        }
        
        case OffsetHorizontalType.ScreenRight:
        {
            // x is absolute. For example, a returned width of 8 and offsetX 2 give 8*2 - 2 = 14.
            x = GameCamera.instance.GetCamera().GetOrtographicSizeWidth()*2.0f - offsetX;
            break;
        }
        }
        
        Transform buoy = Instantiate(buoyPrefab);
        buoy.position = new Vector3(x, y, 0f);
    }

    private void Update()
    {
        bool isTouching = ScreenTouchManager.instance.IsTouchingScreen();
        
        if(isTouchOk)
        {
            // In touch-ok mode the touching indicator shows while the screen is held, and
            // notTouching shows otherwise.
            touching.gameObject.SetActive(isTouching);
            notTouching.gameObject.SetActive(!isTouching);

            // The accelerate event is sent on the first frame in touch-ok mode, whether or not the
            // screen is touched.
            if(!_deltaDNASent)
            {
                // FTUE - Tutorial Accelerate
                DeltaDNAManager.SendFTUE ("Tutorial_Accelerate");

                _deltaDNASent = true;
            }
        }
        else
        {
            // With isTouchOk false the indicators are swapped, so releasing the screen shows the
            // touching indicator.
            touching.gameObject.SetActive(!isTouching);
            notTouching.gameObject.SetActive(isTouching);
        }

    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.instance.onBuoyPick.AddListener(OnBuoyPicked);
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        EventManager.instance.onBuoyPick.RemoveListener(OnBuoyPicked);
    }
    
    /// <summary>
    /// Any buoy pickup ends the step. The analytics event depends only on isTouchOk.
    /// </summary>
    private void OnBuoyPicked()
    {
        if(isTouchOk)
        {
            // FTUE - Tutorial Accelerate OK
            DeltaDNAManager.SendFTUE ("Tutorial_Accelerate_OK");
        }
        else
        {
            // FTUE - Tutorial Deccelerate OK
            DeltaDNAManager.SendFTUE ("Tutorial_Deccelerate_OK");
        }
        
        NextStep();
    }
}
