/*
 * Draws a red repeated warning banner along the top and bottom screen edges on every GUI pass,
 * with sizes computed once in Start, and keeps the component alive across scene loads.
 */
using UnityEngine;

namespace Installers
{

    public class TestMessage : MonoBehaviour
    {
        private const string _text = "!DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! !DEBUGING BUILD! ";

        private Rect _upRect;
        private Rect _downRect;
        private GUIStyle _style;
        private Vector2 _centerRight;

        void Start()
        {
            // A 30-pixel band is scaled against a 1024-wide reference; on a 2048-wide screen scale
            // is 2, so each band and the font are 60 pixels tall.
            var scale = Screen.width / 1024f;
            var sizeByWidth = (int)(30 * scale);
            _upRect = new Rect(0f, 0f, Screen.width, sizeByWidth);
            _downRect = new Rect(0f, Screen.height - sizeByWidth, Screen.width, sizeByWidth);
            _style = new GUIStyle();
            _style.normal.textColor = Color.red;
            _style.fontSize = sizeByWidth;
            DontDestroyOnLoad(this);
        }

        private void OnGUI()
        {
            GUI.Label(_upRect, _text,
                _style);
            GUI.Label(_downRect, _text,
                _style);
        }

    }

}
