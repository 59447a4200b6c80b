/*
 * Scales this object to the screen's aspect ratio and orientation. It recomputes on enable and on
 * each OrientationDetector change, stores the scale in EpisodeScrollManager, then moves it to the
 * last unlocked level.
 */
using UnityEngine;

public class SetEpisodeScale : MonoBehaviour
{
	private float baseRatio = 1.775f;

	void OnEnable()
	{
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;

		SetScale();
	}
	public void OnOrientationChanged(ScreenOrientation obj)
	{
		SetScale();
	}

	void SetScale()
	{
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			float ratio = (float)Screen.height / Screen.width;

			float scale = baseRatio / ratio;

			// For example, a 2340x1080 portrait screen gives ratio 2.1667 and scale ≈ 0.819, which
			// rounds to 0.82.
			scale = Mathf.Round(scale * 100f) / 100f;

			if (ratio < 2.5f)
			{
				transform.localScale = Vector3.one * scale;
				EpisodeScrollManager.Instance.episodeScale = scale;
			}
			else
			{
				transform.localScale = Vector3.one;
				EpisodeScrollManager.Instance.episodeScale = 1;
			}
			transform.parent.Find("CloudContainer").gameObject.SetActive(false);
		}
		else
		{
			transform.localScale = Vector3.one * 2;
			transform.parent.Find("CloudContainer").gameObject.SetActive(true);
			EpisodeScrollManager.Instance.episodeScale = 2;
		}
		EpisodeScrollManager.Instance.MoveEpisodeToLevel(GameController.LastUnlockedLevel, false);
	}
	void OnDisable()
	{
		// The event is static, so this handler stays attached until it is removed here.
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
	}
}
