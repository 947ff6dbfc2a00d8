/*
 * Per-unit health bar built on Unity UI Images. Init resets it to a full green bar. Hit sets the
 * fill to current over max and recolors it by threshold, while Set updates the fill but keeps the
 * starting color. Awake deactivates the object, so it stays hidden until Show is called.
 */
using UnityEngine;
using System;

public class HealthCanvas : MonoBehaviour
{	
	private Color _orgColor;
	private Color _midColor;
	private Color _lastColor;

	private bool _show;

	public UnityEngine.UI.Image _healthBarImage;       // The health bar.
	public UnityEngine.UI.Image _healthBarBGImage;
	
	private readonly float HIT_INTERVAL = 0.1f;

	private static GameObject _pfHealthCanvas;

	private static Vector3 HIDE_POS = new Vector3(-1000, -1000, -1000);

	private bool _fullHP;

	void Awake()
	{
        gameObject.SetActive(false);
	}

	public void Init(int level)
	{
		_orgColor = Color.green;
		_midColor = Color.yellow;
		_lastColor = Color.red;
		_healthBarImage.color = _orgColor;

		_healthBarImage.fillAmount = 1;
		_fullHP = true;
		_healthBarImage.enabled = true;
		_healthBarBGImage.enabled = true;
	}

	public void Hit (int hp, int curHp)
    {
        float curHpRate = GetHealthNormalized(hp, curHp);
        _healthBarImage.fillAmount = curHpRate;

        // Above 0.8 is green, above 0.3 is yellow, and anything else is red. For example, 30 of
        // 100 gives 0.3, which is not above 0.3, so the bar turns red.
        if (curHpRate > 0.8f)
        {
            _healthBarImage.color = _orgColor;
        }
        else if(curHpRate > 0.3f)
        {
            _healthBarImage.color = _midColor;
        }
        else
        {
            _healthBarImage.color = _lastColor;
        }
    }

    public void Set (int hp, int curHp)
    {
        float curHpRate = GetHealthNormalized(hp, curHp);
        _healthBarImage.fillAmount = curHpRate;

        // Unlike Hit, Set always restores the starting color whatever the ratio is.
        _healthBarImage.color = _orgColor;
	}

	private float GetHealthNormalized(int hp, int curHp)
	{
		// hp is the maximum and is the divisor; curHp is the current value.
		return Convert.ToSingle (curHp) / Convert.ToSingle (hp);
	}

	private void ShowAllImagesOnce()
	{
		if (_fullHP)
		{
			_healthBarImage.enabled = true;
			_healthBarBGImage.enabled = true;

			_fullHP = false;
        }
    }

	public void Show()
	{
        this.gameObject.SetActive(true);
	}

	public void Hide()
	{
        this.gameObject.SetActive(false);
    }
}
