using UnityEngine;

/// <summary>
/// Works as a catch all click listener on empty space.
/// </summary>
public class MainGameBackgroundClick : MonoBehaviour {

    /// <summary>
    /// Add this as a method to invoke to deselect a card from be able
    /// to toggle card and word info.
    /// </summary>
    void click() {
        // toggles the information
        MainGameUIController.Instance.DeselectAll();
    }
}
