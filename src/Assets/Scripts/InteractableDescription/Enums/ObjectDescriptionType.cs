/*
 * Lists object description kinds. None is 0 and is the default value.
 */
namespace InteractableDescription.Enums
{
    public enum ObjectDescriptionType
    {
        None,
        Standart,
        Link,
        Quest,
        Inventory
    }
}
