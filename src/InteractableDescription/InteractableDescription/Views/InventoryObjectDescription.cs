/*
 * Inventory item anchor for descriptions: SetItemName sets its name and a pointer press fires
 * DescriptionClick with this object, while placement stays with the base class.
 */
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableDescription.Views
{
    public class InventoryObjectDescription : BaseObjectDescription, IPointerDownHandler
    {
        public override ObjectDescriptionType Type => ObjectDescriptionType.Inventory;
        private string _name;
        public override string Name => _name;
        
        [Inject] private DescriptionClick _onClick;

        public void SetItemName(string name)
        {
            _name = name;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _onClick.Fire(this);
        }
    }
}
