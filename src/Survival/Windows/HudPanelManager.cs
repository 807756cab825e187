/*
 * Manages the HUD panels. When initialized, it loads the saved game and then shows a HUD
 * advertisement on every launch after the first.
 */
using System.Collections.Generic;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Controlls;
using Survival.Controllers;
using Survival.Views;
using Zenject;

namespace Survival.Windows
{
    public class HudPanelManager : PanelWindowManager<IHud>, IInitializable
    {
        private readonly SaveGameManager _save;
        
        private readonly RegularAdvertise _advertise;

        private readonly global::Statistics.StatisticsManager _statisticsManager;
        
        public HudPanelManager(HudPanelView view, List<IHud> panels, SaveGameManager save, RegularAdvertise advertise, global::Statistics.StatisticsManager statisticsManager) : base(view, panels)
        {
            _save = save;
            _advertise = advertise;
            _statisticsManager = statisticsManager;
        }

        private void OnFullscreen()
        {
            _advertise.Show(Advertise.OnHud, null);
        }

        /// <summary>
        /// Only forwards to the base panel manager.
        /// </summary>
        public override void Listen()
        {
            base.Listen();
        }

        public override void Unlisten()
        {
            base.Unlisten(); 
        }

        public void Initialize()
        {
            _save.Load();
            
            var gameLaunch = _statisticsManager.GetEntry("player.gameLaunch");
            // Example: a launch total of 1 shows nothing, while 2 or more triggers the ad. A
            // missing entry also shows nothing.
            if (gameLaunch != null && gameLaunch.Total > 1.0)
            {
                OnFullscreen();
            }
        }
    }
}
