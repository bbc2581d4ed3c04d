/*
 * Places one of two child indicator markers left of a child SpriteText, at half its width plus
 * 0.5; Start must fetch both markers before UpdatePlacement runs.
 */
using UnityEngine;

public class IndicatorTextPlacement : MonoBehaviour {

    private Transform ldown;
    private Transform lup;

    void Start() {
        ldown = transform.FindChild("Indicator down");
        lup = transform.FindChild("Indicator up");
    }

    public void UpdatePlacement(bool change) {
        float w = transform.GetComponentInChildren<SpriteText>().TotalWidth;
        // A text width of 4 gives w = 2.5, so the marker sits 2.5 left of this object's local x.
        w = (w / 2) + 0.5f;

        if (change) {
            lup.localPosition = new Vector3(transform.localPosition.x - w,
                                                -0.75f, 0);
        } else {
            ldown.localPosition = new Vector3(transform.localPosition.x - w,
                                                -0.75f, 0);
        }
    }
}
