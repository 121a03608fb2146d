/*
 * Drives the horizontal strip of paint cards. On its first Update it builds one card per skin,
 * pads the content so any card can sit in the centre, and jumps to the starting skin. Dragging
 * cancels any snap; after release, Update waits for the scroll speed to drop and then tweens to
 * the nearest card. The tween's completion tells the screen which index is selected, which
 * re-enables the buttons. Cards shrink with distance from the centre every frame, and buying plays
 * a shake, an explosion and an overlay fade before restyling the card.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using DG.Tweening;

public class CardSelectScreenView : SMScreenView
{
    /// <summary>
    /// Scroll speed, in the ScrollRect's velocity units, below which a released drag is snapped to
    /// a card.
    /// </summary>
    public const float SNAP_VELOCITY_THRESHOLD = 165;
    public const string SNAP_CARD_TWEEN_NAME = "snapCardTween";
    public const float SNAP_CARD_TWEEN_TIME = 0.5f;
    /// <summary>
    /// Largest shrink: a card one spacing or more from the centre is drawn at 1 - 0.4 = 0.6 scale.
    /// </summary>
    public const float CARD_SCALE_MOD = 0.4f;

    private CardSelectScreen _CardSelectScreen;
    public Card _CardPrefab;
    public ScrollRect _ScrollRect;
    public ParticleSystem _CardExplosionParticlePrefab;
    public Button _SelectButton;
    public Button _BuyButton;
    public TextMeshProUGUI _BuyButtonText;
    public Image _DarkAlphaImg;

    private bool _SnapScroll;
    private float _ScrollInterval;

    private bool _FirstUpdate = true;

    private Card _BoughtCard;
    private ParticleSystem _ExplosionParticle;

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _CardSelectScreen = screen as CardSelectScreen;
        _SnapScroll = false;

        _BoughtCard = null;

        // One particle system is made per view and reparented onto whichever card is bought.
        _ExplosionParticle = Instantiate(_CardExplosionParticlePrefab, transform);

        _DarkAlphaImg.enabled = false;

        _BuyButtonText.text = SMUtils.formatNumber(EconomyConfig.SKIN_PRICE);

        updateButtons();
    }

    private void onFirstUpdateInit()
    {
        _FirstUpdate = false;
        setupCards();

        //Recalculate left/right padding so cards can be in the middle of the scroll view
        RectTransform scrollRectRT = _ScrollRect.GetComponent<RectTransform>();
        RectTransform cardRT = _CardPrefab.GetComponent<RectTransform>();
        // Half the leftover width on each side lets the first and last cards reach the centre: a
        // 1000-wide view with 600-wide cards gets 200 on each side.
        int padding = (int) ((scrollRectRT.rect.width - cardRT.rect.width) / 2);

        RectOffset paddingOffset = _ScrollRect.content.GetComponent<HorizontalOrVerticalLayoutGroup>().padding;
        paddingOffset.left = padding;
        paddingOffset.right = padding;

        //Setup scroll elements
        int numCards = _CardSelectScreen.getNumCardSkins();
        // Normalized scroll distance between neighbouring cards: 5 cards give 0.25, so card i sits
        // at 0.25 * i.
        _ScrollInterval = 1f / Mathf.Max(1, numCards - 1);

        StartCoroutine( setInitialScrollPos() );
    }

    private IEnumerator setInitialScrollPos()
    {
        // Waits until the end of the frame so the new cards and padding are laid out before the
        // position is applied; index 2 of 5 maps to 0.5.
        yield return new WaitForEndOfFrame();

        float scrollPos = _CardSelectScreen.getSelectedSkinIndex() / (float) Mathf.Max(1, _CardSelectScreen.getNumCardSkins() - 1);
        _ScrollRect.horizontalNormalizedPosition = scrollPos;
    }

    private void setupCards()
    {
        //Setup each car
        CarModel carModel = _CardSelectScreen.getCarModel();
        for(int i = 0; i < carModel._Skins.Count; i++)
        {
            Card card = Instantiate(_CardPrefab);
            // Children are added in skin order, so child index equals skin index, which buyCard
            // and updateCardsScale rely on.
            card.transform.SetParent(_ScrollRect.content, false);
            card.setCardElements(carModel._Skins[i]._SkinId, carModel);
            setupCardButton(card);
        }
    }

    private void setupCardButton(Card card)
    {
        Button btn = card.gameObject.AddComponent<Button>();
        btn.transition = Selectable.Transition.None;
        System.Action onClickAction = () => {
            OnCardClicked(card.getSkinIndex());
        };
        btn.onClick.AddListener(() => {
            onClickAction();
        } );
    }

    private void OnCardClicked(int skinIndex)
    {
        // Clicking the centred card does nothing. Clicking another card snaps to it, with the
        // buttons disabled until the snap completes and the screen calls updateButtons.
        if (skinIndex != _CardSelectScreen.getSelectedSkinIndex())
        {
            enableButtons(false);
            float scrollPos = _ScrollInterval * skinIndex;
            snapScroll(scrollPos);
        }
    }

    public void OnScrollDragStart()
    {
        enableButtons(false);
        _SnapScroll = false;
        // Stops every iTween on this GameObject, including a running snap, so the tween does not
        // fight the drag.
        iTween.Stop(gameObject);    //Stop currently running snap to card tween
    }

    public void OnScrollDragEnd()
    {
        _SnapScroll = true;
    }

    public void snapScroll(float positionOverride = -1)
    {
        _SnapScroll = false;

        int numCards = _CardSelectScreen.getNumCardSkins()-1;
        float selectedCardPos;
        if (positionOverride >= 0)
        {
            selectedCardPos = positionOverride;
        }
        else
        {
            // Rounds to the nearest card: with 5 cards, 0.6 * 4 = 2.4 rounds to 2, giving 0.5. The
            // clamp pulls elastic overscroll back inside 0..1.
            selectedCardPos = (Mathf.Round(_ScrollRect.horizontalNormalizedPosition * numCards) / numCards);
            selectedCardPos = Mathf.Clamp(selectedCardPos, 0, 1);
        }

        // easeOutBack overshoots the target a little before settling; on completion, the screen
        // turns the final position into the selected index.
        iTween.ValueTo(gameObject, iTween.Hash(
            "name", SNAP_CARD_TWEEN_NAME,
            "time", SNAP_CARD_TWEEN_TIME,
            "easetype", iTween.EaseType.easeOutBack,
            "from", _ScrollRect.horizontalNormalizedPosition,
            "to", selectedCardPos,
            "onupdate", (System.Action<object>) ((newVal) => {
                _ScrollRect.horizontalNormalizedPosition = (float) newVal;
            }),
            "oncomplete", (System.Action<object>) ((obj) => {
                _CardSelectScreen.OnSnapToItemComplete(_ScrollRect.horizontalNormalizedPosition);
            })
        )
        );
    }

    public void updateButtons()
    {
        if(_CardSelectScreen.isSkinAtIndexUnlocked(_CardSelectScreen.getSelectedSkinIndex()))
        {
            _SelectButton.gameObject.SetActive(true);
            _BuyButton.gameObject.SetActive(false);
        }
        else
        {
            _SelectButton.gameObject.SetActive(false);
            _BuyButton.gameObject.SetActive(true);
        }

        enableButtons(true);
    }

    private void enableButtons(bool enabled)
    {
        _BuyButton.interactable = enabled;
        _SelectButton.interactable = enabled;
    }

    public void buyCard(int index)
    {
        // Dims the screen and locks the buttons for the 1.2 second shake around the z axis; the
        // child at the given index is the card for that skin index.
        _DarkAlphaImg.enabled = true;
        enableButtons(false);

        //Get cachedSkinId
        _BoughtCard = _ScrollRect.content.GetChild(index).GetComponent<Card>();

        //DOTween rotate and use callback to change card stuff
        _BoughtCard.transform.DOShakeRotation(1.2f, new Vector3(0, 0, 10), 50, 90)
            .OnComplete(() => doExplosionParticleEffect());
    }

    private void doExplosionParticleEffect()
    {
        //Particle effects
        _ExplosionParticle.transform.SetParent(_BoughtCard.transform, false);
        // Clear then Play restarts the effect from the beginning even if it already ran for an
        // earlier purchase.
        _ExplosionParticle.Clear();
        _ExplosionParticle.Play();

        //Switch to all colour
        _BoughtCard.setCardElements(_BoughtCard.getSkinId(), _CardSelectScreen.getCarModel());

        //Fade out dark alpha image
        _DarkAlphaImg.DOFade(0, 0.5f).OnComplete(() => {
            _DarkAlphaImg.enabled = false;
        });

        updateButtons();
    }

    private void Update()
    {
        if (_FirstUpdate)
        {
            onFirstUpdateInit();
        }

        if(_SnapScroll)
        {
            // Checked every frame after release until the speed falls low enough; snapScroll
            // clears the flag, so the snap starts once.
            if(_ScrollRect.velocity.magnitude < SNAP_VELOCITY_THRESHOLD)
            {
                snapScroll();
            }
        }

        updateCardsScale();
    }

    private void updateCardsScale()
    {
        int numCards = _CardSelectScreen.getNumCardSkins();
        for(int i = 0; i < numCards; i++)
        {
            float scrollDist = System.Math.Abs( _ScrollRect.horizontalNormalizedPosition - ( _ScrollInterval * i ) );

            // Distance in card spacings times 0.4, capped at 0.4, then taken from 1. At position
            // 0.375 with spacing 0.25, card 1 is half a spacing away and gets 1 - 0.2 = 0.8.
            float scaleMod = Mathf.Clamp(scrollDist / _ScrollInterval * CARD_SCALE_MOD, 0, CARD_SCALE_MOD);
            scaleMod = 1 - scaleMod;

            _ScrollRect.content.GetChild(i).localScale = new Vector3(scaleMod, scaleMod, 1);
        }
    }
}
