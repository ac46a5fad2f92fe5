/*
 * Shows one level-up reward: the text is set at once and the sprite loads asynchronously from a
 * Resources path. Init needs an active object to start the load, and a missing or non-sprite asset
 * leaves the image with a null sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelUpRewardItem : MonoBehaviour
{
	[SerializeField] private HutchImage m_rewardImage;
	[SerializeField] private HutchText m_rewardText;

	public void Init(string imagePath, string text)
	{
		m_rewardText.text = text;
		StartCoroutine(LoadImage(imagePath));
	}

	private IEnumerator<YieldInstruction> LoadImage(string imagePath)
	{
		var request = Resources.LoadAsync<Sprite>(imagePath);
        yield return request;

		m_rewardImage.sprite = request.asset as Sprite;
    }
}
