/*
 * Floating text that scrolls upward at scroll units per second and fades out over duration
 * seconds, then destroys itself. setColor supplies the RGB that Update reuses, and each frame
 * Update rewrites only the alpha of the text and outline colours. Bonus text swaps in a fixed
 * colour after each fade step.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinningTextController : MonoBehaviour
{
    public Color color;
    public float scroll;
    public float duration;
    public float alpha;
    public Text _Text;
    
    public bool _isBonusText;

    private bool _TextPulse;
    public int _MaxSize;
    public int _MinSize;
    public Color _BonusTextColor;
    public Image _BonusRing;

    private Vector2 vec2Helper;
    private Color colorHelper;

    private Outline _Outline;
    public Color _OutlineColor;

    private ParticleSystem _MainParticles;
    public ParticleSystem _TrailParticles;
    public ParticleSystem _BurstParticles;

	void Awake ()
    {
        alpha = 1f;
        vec2Helper = new Vector2();
        // The outline is looked up in children. The main particle system is shown only if slow
        // motion was enabled when this object woke.
        _Outline = GetComponentInChildren<Outline>();

        _MainParticles = GetComponent<ParticleSystem>();
        _MainParticles.gameObject.SetActive(CoreGameController.getInstance().isSlowMoEnabled());
	}

    public void activateBonus()
    {
        _isBonusText = true;
        _BonusRing.gameObject.SetActive(true);
        _BurstParticles.gameObject.SetActive(true);
    }

    public void setColor(Color clr)
    {
        // Only the RGB survives, because Update overwrites colorHelper's alpha every frame.
        colorHelper = clr;
        _Text.color = clr;
        _MainParticles.startColor = clr;
        _TrailParticles.startColor = clr;
        _BurstParticles.startColor = clr;
    }

    public void setText(string text)
    { 
        _Text.text = text;
    }

    void Update()
    {
        if(alpha > 0f)
        {
            vec2Helper.x = _Text.rectTransform.anchoredPosition.x;
            vec2Helper.y = _Text.rectTransform.anchoredPosition.y + (scroll * Time.deltaTime);
            _Text.rectTransform.anchoredPosition = vec2Helper;
            // With a duration of 0.5 and frames of 0.016 seconds, alpha drops by 0.032 a frame and
            // reaches 0 after about 31 frames.
            alpha -= Time.deltaTime / duration;
            colorHelper.a = alpha;
            _OutlineColor.a = alpha;
            _Text.color = colorHelper;
            _Outline.effectColor = _OutlineColor;

            if(_isBonusText)
            {
                // The bonus colour's own alpha is used as is, so bonus text does not fade while
                // its outline does.
                _Text.color = _BonusTextColor;
            }
        }
        else
        {
            // Destruction happens on the first frame that starts with alpha at or below 0.
            GameObject.Destroy(this.gameObject);
        }
    }
}
