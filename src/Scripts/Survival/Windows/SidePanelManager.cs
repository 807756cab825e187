/*
 * Holds only serializable side-panel settings: a list of social buttons, each with an id and a
 * URL.
 */
using System;
using System.Collections.Generic;

namespace Survival.Windows
{
    public class SidePanelManager
    {
        [Serializable]
        public class Settings
        {
            public List<SocialButton> SocialButtons;
        }

        [Serializable]
        public class SocialButton
        {
            public string Id;
            public string Url;
        }
    }
}
