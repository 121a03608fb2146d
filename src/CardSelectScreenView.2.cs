/*
 * Shows the car's skins as a horizontal carousel. Cards are built on the first Update rather than
 * in init. The view centres the cards, snaps to the nearest one after a drag or click, and scales
 * each card by its distance from the centre. It plays the shake-and-burst effect after a purchase.
 * Scroll position is normalized from 0 to 1, with one _ScrollInterval step per card. The screen's
 * selected index changes only when a snap tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using TMPro;

public class CardSelectScreenView : SMScreenView
{
    public const float SNAP_VELOCITY_THRESHOLD = 165f;
	public const string SNAP_CARD_TWEEN_NAME = "snapCardTween";
	public const float SNAP_CARD_TWEEN_TIME = 0.5f;
	public const float CARD_SCALE_MOD = 0.4f;

	private CardSelectScreen _CardSelectScreen;
	public Card _CardPrefab;
	public ScrollRect _ScrollRect;
	public ParticleSystem _CardExplosionParticlePrefab;
	public Button _SelectButton;
	public Button _BuyButton;
	public TextMeshProUGUI _BuyButtonText;
	public Image _DarkAlphaImg;
	/// <summary>
	/// Setup is deferred to the first Update through this flag, not done in init.
	/// </summary>
	private bool _FirstUpdate = true;
	private bool _SnapScroll;
	private float _ScrollInterval;
	private Card _BoughtCard;
	private ParticleSystem _ExplosionParticle;

	public override void init(SMScreen screen)
	{
		base.init(screen);
		_CardSelectScreen = screen as CardSelectScreen;
		_SnapScroll = false;
		_BoughtCard = null;
		_ExplosionParticle = Instantiate(_CardExplosionParticlePrefab, transform);
		_DarkAlphaImg.enabled = false;
		
		_BuyButtonText.text = SMUtils.formatNumber(EconomyConfig.SKIN_PRICE, false);

		updateButtons();
	}

	private void onFirstUpdateInit()
	{
		_FirstUpdate = false;
		setupCards();

		RectTransform scrollRT = _ScrollRect.GetComponent<RectTransform>();
		RectTransform cardRT = _CardPrefab.GetComponent<RectTransform>();
		// Half the leftover width is padded on each side so the first and last cards can sit
		// centred at positions 0 and 1. For example, an 800-wide scroll and a 300-wide card give
		// 250.
		int buffer = (int)(scrollRT.rect.width - cardRT.rect.width) / 2;
		RectOffset padding = _ScrollRect.content.GetComponent<HorizontalOrVerticalLayoutGroup>().padding;
		padding.left = buffer;
		padding.right = buffer;

		int numCards = _CardSelectScreen.getNumCardSkins();
		// With 5 cards this is 0.25, so card i sits at 0.25 * i.
		_ScrollInterval = 1f / Mathf.Max(1, numCards - 1);
		StartCoroutine(setInitialScrollPos());
	}

	private IEnumerator setInitialScrollPos()
	{
		// Waits for the end of the frame so the layout has sized the new content before the
		// position is set.
		yield return new WaitForEndOfFrame();

		float scrollPos = (float)_CardSelectScreen.getSelectedSkinIndex() / (float)Mathf.Max(1, _CardSelectScreen.getNumCardSkins() - 1);
		_ScrollRect.horizontalNormalizedPosition = scrollPos;
	}

	private void setupCards()
	{
		CarModel carModel = _CardSelectScreen.getCarModel();
		for (int i = 0; i < carModel._Skins.Count; i++)
		{
			Card card = Instantiate(_CardPrefab);
			card.transform.SetParent(_ScrollRect.content, false);
			card.setCardElements(carModel._Skins[i]._SkinId, carModel);
			setupCardButton(card);
		}
	}

	private void setupCardButton(Card card)
	{
		Button cardButton = card.gameObject.AddComponent<Button>();
		cardButton.transition = Selectable.Transition.None;
		// The lambda captures the card and asks for its skin index at click time.
		Action onClickAction = () =>
		{
			OnCardClicked(card.getSkinIndex());
		};
		cardButton.onClick.AddListener(() =>
		{
			onClickAction();
		});
	}
	
	private void OnCardClicked(int skinIndex)
	{
		// Clicking the already-selected card does nothing. Otherwise the buttons stay disabled
		// until the snap completes and updateButtons turns them back on.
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
		// Stops any running snap tween so it does not fight the drag.
		iTween.Stop(gameObject);
	}

	public void OnScrollDragEnd()
	{
		// The snap itself starts in Update, once the scroll velocity drops below
		// SNAP_VELOCITY_THRESHOLD.
		_SnapScroll = true;
	}

	public void snapScroll(float positionOverride = -1)
	{
		// Clearing the flag stops Update from restarting the tween every frame.
		_SnapScroll = false;
		int numCards = _CardSelectScreen.getNumCardSkins();
		int indexCount = numCards - 1;
		float position;
		if (positionOverride >= 0)
		{
			position = positionOverride;
		}
		else
		{
			// Rounds to the nearest card slot. With 5 cards, 0.6 * 4 = 2.4 rounds to 2, and 2 / 4
			// gives 0.5.
			position = Mathf.Round(_ScrollRect.horizontalNormalizedPosition * indexCount) / indexCount;
			position = Mathf.Clamp(position, 0f, 1f);
		}
		iTween.ValueTo(gameObject, iTween.Hash(
			"name", SNAP_CARD_TWEEN_NAME,
			"time", SNAP_CARD_TWEEN_TIME,
			"easetype", iTween.EaseType.easeOutBack,
			"from", _ScrollRect.horizontalNormalizedPosition,
			"to", position,
			"onupdate", new Action<object>((newVal)=>
			{
				_ScrollRect.horizontalNormalizedPosition = (float)newVal;
			}),
			"oncomplete", new Action<object>((obj)=>
			{
				_CardSelectScreen.OnSnapToItemComplete(_ScrollRect.horizontalNormalizedPosition);
			})
			));
	}

	public void updateButtons()
	{
		if (_CardSelectScreen.isSkinAtIndexUnlocked(_CardSelectScreen.getSelectedSkinIndex()))
		{
			_SelectButton.gameObject.SetActive(true);
			_BuyButton.gameObject.SetActive(false);
		}
		else
		{
			_SelectButton.gameObject.SetActive(false);
			_BuyButton.gameObject.SetActive(true);
		}
		// The buttons are always made interactable again here, which is what ends the disabled
		// state after a click, drag or purchase.
		enableButtons(true);
	}

	private void enableButtons(bool enabled)
	{
		_BuyButton.interactable = enabled;
		_SelectButton.interactable = enabled;
	}
	
	public void buyCard(int index)
	{
		_DarkAlphaImg.enabled = true;
		enableButtons(false);
		// The child index matches the skin index because setupCards adds cards in skin order.
		_BoughtCard = _ScrollRect.content.GetChild(index).GetComponent<Card>();
		_BoughtCard.transform.DOShakeRotation(1.2f, new Vector3(0, 0, 10), 50, 90)
			.OnComplete(doExplosionParticleEffect);
	}

	private void doExplosionParticleEffect()
	{
		// The one particle instance made in init is reparented onto the bought card each time and
		// cleared before playing.
		_ExplosionParticle.transform.SetParent(_BoughtCard.transform, false);

		_ExplosionParticle.Clear();
		_ExplosionParticle.Play();
		// The card is rebuilt from its own skin id so it shows the newly unlocked state.
		_BoughtCard.setCardElements(_BoughtCard.getSkinId(), _CardSelectScreen.getCarModel());

		_DarkAlphaImg.DOFade(0f, 0.5f).OnComplete(()=>
		{
			_DarkAlphaImg.enabled = false;
		});
		updateButtons();
	}

    void Update()
    {
		if (_FirstUpdate)
		{
			onFirstUpdateInit();
		}

		if (_SnapScroll)
		{
			if (_ScrollRect.velocity.magnitude < SNAP_VELOCITY_THRESHOLD)
			{
				snapScroll();
			}
        }
        updateCardsScale();
	}

	private void updateCardsScale()
	{
		int numCards = _CardSelectScreen.getNumCardSkins();
		for (int i = 0; i < numCards; i++)
		{
			float diff = Math.Abs(_ScrollRect.horizontalNormalizedPosition - _ScrollInterval * i);
			// Cards shrink up to CARD_SCALE_MOD in proportion to their distance in intervals. With
			// interval 0.25, a card 0.125 away gets 0.5 * 0.4 = 0.2, so its scale is 0.8. At one
			// interval or more the scale is 0.6.
			float newScale = Mathf.Clamp(diff / _ScrollInterval * CARD_SCALE_MOD, 0f, CARD_SCALE_MOD);
			newScale = 1f - newScale;
			_ScrollRect.content.GetChild(i).localScale = new Vector3(newScale, newScale, 1f);
		}
	}
}
