/*
 * Lists description kinds. None is 0, so it is also the default value.
 */
namespace InteractableDescription.Enums
{
    public enum DescriptionType
    {
        None,
        Simple,
        Quest,
        Link,
        Item
    }
}
