using UnityEngine;
using DG.Tweening;
using TMPro;

/// <summary>
/// Carousel entry for one sphere. It shows the title and image, and when locked also a lock icon,
/// description and dimmed tint. ShowUnlockAnimation plays the unlock tween. OnDisable kills it, so
/// it never runs while the item is inactive.
/// </summary>
public class SelectCurrentSphereCarouselItem : CarouselItem
{
	public string description;
	public Sprite sprite;

	public TextMeshProUGUI titleLabel;
	public TextMeshProUGUI descriptionLabel;

	public UnityEngine.UI.Image sphereImage;
	public UnityEngine.UI.Image lockImage;

	private Sequence unlockSequence;

	private void OnDisable()
	{
		if ( unlockSequence != null )
		{
			unlockSequence.Kill();
			unlockSequence = null;
		}
	}



	public void SetDetails(Sprite sprite, string title, string description, bool isLocked )
	{
		this.sprite        = sprite;
		this.title         = title;
		this.description   = description;
		// Renames the GameObject after the title as well.
		this.name          = "Item " + title;

		lockImage.gameObject.SetActive(isLocked);
		// The description is visible only while the item is locked.
		descriptionLabel.gameObject.SetActive(isLocked);

		descriptionLabel.text = description;
		titleLabel.text       = title;
		sphereImage.sprite    = sprite;
		sphereImage.color     = isLocked ? ColorUtils.FromHex("3C3C3CA0") : Color.white;
	}


	public void ShowUnlockAnimation()
	{
		unlockSequence = DOTween.Sequence();

		// Timeline: 0–0.3 s the lock fades and grows to 4× while the description fades. 0.3–0.45 s
		// the sphere shrinks to 0. At 0.45 s the callback restores white and fires the unlock
		// event. 0.45–0.6 s the sphere grows back with an overshoot.
		unlockSequence.Append( lockImage.DOFade(0, 0.3f).SetEase(Ease.InSine) );
		unlockSequence.Insert( 0, lockImage.transform.DOScale(4, 0.3f).SetEase(Ease.InSine) );
		unlockSequence.Insert( 0, descriptionLabel.DOFade(0, 0.3f).SetEase(Ease.InSine) );

		unlockSequence.Insert(0.3f, sphereImage.rectTransform.DOScale(0, 0.15f).SetEase(Ease.InSine) );

		unlockSequence.AppendCallback(() => {
			sphereImage.color = Color.white;
			Gyro.UIPublicEvents.FireUISphereUnlocked();
		} );

		unlockSequence.Append(sphereImage.rectTransform.DOScale(1, 0.15f).SetEase(Ease.OutBack) );
		unlockSequence.Play();
	}
}
