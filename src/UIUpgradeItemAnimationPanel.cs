/*
 * Panel that plays an item upgrade animation. On enable it redraws the item's icon, name, stats
 * and level stars, and switches off every other enabled canvas, remembering them. Public hooks
 * play clips, light the current-level star and run the stats animation. The exit button skips
 * ahead during Entry or triggers exit during Upgrade, re-enabling the stored canvases.
 * DidFinishAnimation deactivates the panel and fires onUpgradeItemAnimationPanelClosed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class UIUpgradeItemAnimationPanel : MonoBehaviour
{

	public UIItemStar starPrefab;
	public UIItemStats stats;
	public RectTransform levelContainer;
	public Image icon;
	public Text textItemName;

	public AudioClip audioClipIn;
	public AudioClip audioClipOut;
	public AudioClip audioClipShine;
	public AudioClip audioClipFanfare;
	public AudioClip audioClipUpgrade;
    public AudioClip audioClipExit;

	public Animator animator;
	public Button exitButton;

    /// <summary>
    /// Star for the item's current level, picked in UpdateStats and switched on with animation by
    /// AnimateStar.
    /// </summary>
    private UIItemStar _animStar;
    private PlayerItemData _item;

    public float animationDuration = 1.0f;
	
    public PlayerItemData item
    {
        get
        {
            return _item;
        }

        // Assigning an item redraws at once if the panel is active; otherwise OnEnable redraws it.
        set
        {
            _item = value;
            UpdateStats();
        }
    }

    List<Canvas> _canvasToEnable = new List<Canvas>();

	public void OnEnable(){
		UpdateStats();
		
		Canvas containerCanvas = GetComponentInParent<Canvas>();
        var canvases = FindObjectsOfType<Canvas>();
        
        _canvasToEnable.Clear();
        for (int i = 0; i < canvases.Length; i++) {
			var canvas = canvases[i];
			// The panel's own canvas stays on. FindObjectsOfType returns canvases on active
			// objects only, and only the enabled ones are switched off and stored.
			if (canvas.enabled && canvas != containerCanvas) {
                canvas.enabled = false;
                _canvasToEnable.Add(canvas);
            }
        }
	}

	public void OnDisable()
    {
    }

    public void Start()
    {
        UpdateStats();
    }
	
    void UpdateStats()
    {
	    if (gameObject.activeSelf)
	    {
		    if (item != null)
		    {
			    exitButton.gameObject.SetActive(true);
			    
			    icon.sprite = item.cardSprite;
			    stats.item = item;
			    textItemName.text = item.GetLocalizedName();

			    PlayerStats.PlayerItemProgress progress = item.GetProgress();

			    levelContainer.DestroyChildren();
			    for (int i = 0; i < item.maxLevel; i++)
			    {
				    // With minLevel 1, maxLevel 5 and progress level 3, stars for levels 1 to 5
				    // are made. Levels 1 and 2 are lit, and the level 3 star is kept for
				    // AnimateStar.
				    int level = item.minLevel + i;

				    UIItemStar star = Instantiate(starPrefab);
				    star.Switch(level < progress.level, false);
				    star.transform.SetParent(levelContainer, false);
				    if (level == progress.level)
				    {
					    _animStar = star;
				    }
			    }
                
                StartCoroutine(RebuildLayout());
		    }
	    }
    }

    IEnumerator RebuildLayout()
    {
        // Rebuilds the star layout at the end of the frame rather than right after the stars are
        // added.
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(levelContainer);
    }

    public void PlayAudioIn()
    {
        AudioManager.instance.guiSource.PlayOneShot(audioClipIn);
    }

    public void PlayAudioShine()
    {
        AudioManager.instance.guiSource.PlayOneShot(audioClipShine);
    }

    public void PlayAudioOut()
    {
        AudioManager.instance.guiSource.PlayOneShot(audioClipOut);
    }

    public void PlayAudioFanfare()
    {
        AudioManager.instance.guiSource.PlayOneShot(audioClipFanfare);
    }

	public void AnimateStar()
    {
        AudioManager.instance.guiSource.PlayOneShot(audioClipUpgrade);
        if (_animStar != null)
        {
            _animStar.Switch(true, true);
        }
    }

    public void AnimateStats()
    {
        stats.RunUpgradeAnimation(animationDuration);
    }

    public void OnExitButtonClicked()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Entry"))
        {
            // During Entry the button only jumps to 99% of that state's clip; the canvases are not
            // re-enabled here.
            animator.Play("Entry", 0, 0.99f);
        }
        else if (animator.GetCurrentAnimatorStateInfo(0).IsName("Upgrade"))
        {
            animator.SetTrigger("exit");

            // Hidden canvases come back as the exit animation starts, before DidFinishAnimation
            // closes the panel.
            for (int i = 0; i < _canvasToEnable.Count; i++)
            {
                _canvasToEnable[i].enabled = true;
            }

            AudioManager.instance.guiSource.PlayOneShot(audioClipExit);
        }
    }
	public void DidFinishAnimation()
	{
	    gameObject.SetActive(false);
	    EventManager.instance.onUpgradeItemAnimationPanelClosed.Invoke();
	}
}
