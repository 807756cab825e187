/*
 * Manufacturing station panel that switches between a recipe list and the station view. Listen
 * stores the backpack storage, the recipe array and the selection callback, and OpenRecipiesPanel
 * and Refresh both read them, so Listen has to run first. OpenRecipiesPanel builds or reuses one
 * cell per recipe, and each cell reports its array index when clicked. OpenCraftWindow shows the
 * station view and puts the chosen recipe's first result in the Output cell. Set updates the timer
 * and the progress bar.
 */
using System;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Things.Models;
using Survival.Models;
using Survival.UIController;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIPanels
{
    public class UIManufacturePanel : UIStationAbstractPanel
    {
        [Header("----- Station Component -----")]
        [SerializeField] private GameObject _recipiesPanel;
        [SerializeField] private GameObject _stationPanel;
        
        [Header("----- Cells Setting -----")]
        [SerializeField] private GameObject _recieptIcon;
        [SerializeField] private UIDragItemCell _cellOutputPrefab;
        [SerializeField] private UIDragContainerDisplay _gridOutput;

        [SerializeField] private GridLayoutGroup _gridReciepts;
        [SerializeField] private ScrollRect _dragScroll;
        /// <summary>
        /// These recipe cells are indexed like _recipies and kept between openings. The array only
        /// grows.
        /// </summary>
        private UIRecipieCell[] _stationRecipies;
        private string _currentRecipies;
        
        [Header("----- Other Setting ------")]
        [SerializeField] private UISimpleButton _reciepts;
        [SerializeField] private GameObject _videoButton;
        [SerializeField] private GameObject _noInternet;
        [SerializeField] private Text _timer;
        [SerializeField] private Slider _progress;
        [SerializeField] private UISimpleButton _speedUp;
        
        [Inject] private readonly UpdateInterfaceTree _updateInterfaceTree;
        [Inject] private readonly DiContainer _container;
        
        /// <summary>
        /// True while the recipe list is shown instead of the station view. Refresh only updates
        /// cells in that state.
        /// </summary>
        public bool RecipieWindowOpen => _recipiesPanel.activeSelf;
        private Containers.IStorage _backpackStorage;
        private StationRecipe[] _recipies;
        private Action<int> _onRecieptSelect;

        public void Listen(string headerLable,
            Containers.IStorage backpackStorage, StationRecipe[] recipies,
            Action onRecipes, Action onSpeedUp, Action onCollect, Action<int> onRecieptSelect,
            UIDragItem dragItem)
        {
            Listen(headerLable, onCollect, dragItem);

            _speedUp.Listen(onSpeedUp);
            _reciepts.Listen(onRecipes);

            _backpackStorage = backpackStorage;
            _recipies = recipies;
            _onRecieptSelect = onRecieptSelect;
        }

        public override void ContainerRegister()
        {
            // Keeps whatever the base registers and adds Output.
            base.ContainerRegister();
            _containers.Add("Output", new Container(_cellOutputPrefab, _gridOutput));
        }

        public override void Unlisten()
        {
            _speedUp.Unlisten();
            _reciepts.Unlisten();
            // Recipe cells are unhooked before the base teardown, but the cells themselves stay
            // for reuse.
            UnlistenRecipies();
            base.Unlisten();
        }

        private void UnlistenRecipies()
        {
            if (_stationRecipies == null)
                return;
            
            foreach (var recipe in _stationRecipies)
            {
                if (recipe != null)
                    recipe.Unlisten();
            }
        }

        public void OpenRecipiesPanel()
        {
            _recipiesPanel.SetActive(true);
            _stationPanel.SetActive(false);

            if (_stationRecipies == null)
            {
                // The array is allocated on the first opening only, and later openings reuse it.
                _stationRecipies = new UIRecipieCell[_recipies.Length];
            }

            if (_recipies.Length > _stationRecipies.Length)
            {
                // With 3 cells and 5 recipes this gives 5 slots with 3 and 4 null, so the loop
                // below instantiates those two.
                Array.Resize(ref _stationRecipies, _recipies.Length);
            }

            int index = 0;
            foreach (var recipe in _recipies)
            {
                var uiRecipe = _stationRecipies[index];
                if (uiRecipe == null)
                {
                    // The interactable uid is "Recipe" followed by the uid of the first result's
                    // thing.
                    var item = recipe.Result[0];
                    var instance = _container.InstantiatePrefab(_recieptIcon, _gridReciepts.transform);
                    uiRecipe = instance.GetComponent<UIRecipieCell>();
                    // Whether the recipe can be made from the backpack cells sets the cell's
                    // craftable state.
                    uiRecipe.Set(recipe, recipe.CanCreate(_backpackStorage.Cells));
                    uiRecipe.InteractableComponent.SetComponentUid("Recipe"+item.Thing.Uid);
                    
                    // The per-iteration copy makes each callback report its own position rather
                    // than the index after the loop.
                    var recipeIndex = index;
                    uiRecipe.Listen(() => _onRecieptSelect.Invoke(recipeIndex));
                }
                else
                {
                    var item = recipe.Result[0];
                    uiRecipe.Set(recipe, recipe.CanCreate(_backpackStorage.Cells));
                    uiRecipe.InteractableComponent.SetComponentUid("Recipe"+item.Thing.Uid);
                    
                    var recipeIndex = index;
                    uiRecipe.Listen(() => _onRecieptSelect.Invoke(recipeIndex));
                    uiRecipe.gameObject.SetActive(true);
                }

                _stationRecipies[index] = uiRecipe;
                index++;
            }

            // Slots past the current recipe count are hidden, so 5 cells and 3 recipes hide cells
            // 3 and 4.
            if (index < _stationRecipies.Length)
            {
                for (var j = index; j < _stationRecipies.Length; j++)
                {
                    var uiRecipe = _stationRecipies[j];
                    uiRecipe.gameObject.SetActive(false);
                }
            }
        }
        
        public void Refresh()
        {
            if (RecipieWindowOpen)
            {
                var index = 0;
                foreach (var recipie in _recipies)
                {
                    // Only availability is recomputed, in the same order OpenRecipiesPanel filled
                    // the cells.
                    _stationRecipies[index++].CanCreate(recipie.CanCreate(_backpackStorage.Cells));
                }
            }
        }

        public override void OpenCraftWindow(StationRecipe reciept)
        {
            _recipiesPanel.SetActive(false);
            _stationPanel.SetActive(true);
            
            // The base call runs first, then the Output cell is overwritten with the first
            // result's icon and amount. A null recipe leaves that cell untouched here.
            base.OpenCraftWindow(reciept);
            
            var container = GetConteiner("Output");
            var cell = container.Cells[0];
            if (reciept != null)
            {
                var result = reciept.Result[0];
                cell.SetBackground(result.Item.Icon, result.Amount.ToString());
            }
        }

        public void NoInternet()
        {
            _videoButton.SetActive(false);
            _noInternet.SetActive(true);
        }

        public void Internet()
        {
            _noInternet.SetActive(false);
            _videoButton.SetActive(true);
        }

        public void Set(long time, float progress)
        {
            // Format, defined outside this class, renders time as timer text, and progress goes
            // straight to the slider.
            _timer.text = Format(time);
            _progress.value = progress;
        }

        public void HideRecipiesButton()
        {
            _reciepts.gameObject.SetActive(false);
        }
        public void ShowRecipiesButton()
        {
            _reciepts.gameObject.SetActive(true);
        }
    }
}
