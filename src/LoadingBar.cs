/*
 * On enable, fades its CanvasGroup in quickly, then out, then deactivates itself.
 */
using UnityEngine;
using DG.Tweening;

public class LoadingBar : MonoBehaviour
{
	public float duration = 1f;

	void OnEnable()
	{
		DOTween.To( () => GetComponent<CanvasGroup>().alpha, x => GetComponent<CanvasGroup>().alpha = x, 1, 0.1f);


        DOTween.To(() => GetComponent<CanvasGroup>().alpha, x => GetComponent<CanvasGroup>().alpha = x, 0, 0.5f)
            .SetDelay(duration - 0.5f)
            .OnComplete( ()=> {
                gameObject.SetActive(false);
            });
	}
}
