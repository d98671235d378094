/*
 * Clicking or tapping the attached sprite, or pressing R when resetOnRKey is set, resets the level
 * profile and reloads the current level, and the sprite grows on hover.
 */
using UnityEngine;

namespace MadLevelManager {
public class ResetProfileScript : MonoBehaviour {

    public bool resetOnRKey;
    
    void Start() {
        MadSprite sprite = GetComponent<MadSprite>();
        // Without a MadSprite, only the R key path works.
        if (sprite != null) {
            sprite.onMouseEnter += delegate(MadSprite s) {
                sprite.AnimScaleTo(Vector3.one * 1.5f, 1.0f, MadiTween.EaseType.easeOutElastic);
            };
            sprite.onMouseExit += delegate(MadSprite s) {
                sprite.AnimScaleTo(Vector3.one, 1.0f, MadiTween.EaseType.easeOutElastic);
            };
            
            // The chained assignment replaces any existing onTap handler and adds the same
            // delegate to onMouseDown.
            sprite.onMouseDown += sprite.onTap = delegate(MadSprite s) {
                MadLevelProfile.Reset();
                MadLevel.ReloadCurrent();
            };
        }
    }

    void Update() {
        // GetKeyDown is true only in the frame R goes down, so holding R resets once.
        if (resetOnRKey && Input.GetKeyDown(KeyCode.R)) {
            MadLevelProfile.Reset();
            MadLevel.ReloadCurrent();
        }
    }
}
}
