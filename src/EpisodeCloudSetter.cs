/*
 * Moves two cloud UI elements sideways to the x of their marker transforms and keeps each cloud's
 * own y. This runs once on enable, and again 0.2 seconds after each orientation change. The
 * handler subscribes in OnEnable and unsubscribes in OnDisable.
 */
using UnityEngine;

public class EpisodeCloudSetter : MonoBehaviour
{
    public Transform rightCloudPos;
    public Transform rightCloud;
    public Transform leftCloudPos;
    public Transform leftCloud;

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        ChangePosition();
    }

    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        // Invoke finds the method by its name as a string, so renaming ChangePosition makes this
        // call fail without a compile error.
        Invoke("ChangePosition", 0.2f);
    }

    void ChangePosition()
    {
        rightCloud.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(rightCloudPos.transform.GetComponent<RectTransform>().anchoredPosition.x, rightCloud.transform.GetComponent<RectTransform>().anchoredPosition.y);
        leftCloud.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(leftCloudPos.transform.GetComponent<RectTransform>().anchoredPosition.x, leftCloud.transform.GetComponent<RectTransform>().anchoredPosition.y);
    }
    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }
}
