/*
 * Slider health bar whose front slider jumps to the health fraction. A background slider follows
 * it down at 0.15 of the bar per second, leaving a strip that shows recent damage.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarSlider : HealthBar
{
    public Slider slider;
    public Slider backgroundSlider;
    public Text text;

    public override void UpdateBars()
    {
        // The cast avoids integer division; 3 of 4 health gives 0.75.
        slider.value = (float)_health / _maxHealth;

        if (slider.value > backgroundSlider.value)
        {
            backgroundSlider.value = slider.value;
        }

        if (slider.value == 0)
        {
            slider.fillRect.gameObject.SetActive(false);
            backgroundSlider.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (backgroundSlider.value > slider.value)
        {
            backgroundSlider.value = Mathf.MoveTowards(backgroundSlider.value, slider.value, Time.deltaTime * 0.15f);
        }
    }

	public void SetText(string t)
	{
		text.text = t;
	}
}
