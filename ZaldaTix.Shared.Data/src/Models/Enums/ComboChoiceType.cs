namespace ZaldaTix.Shared.Data.Models.Enums
{
    /// <summary>
    /// FixedProduct and OpenChoice are other names for OneItemPerChoice and MultipleItemsPerChoice.
    /// </summary>
    public enum ComboChoiceType
    {
        OneItemPerChoice,
        MultipleItemsPerChoice,
        FixedProduct = OneItemPerChoice,
        OpenChoice = MultipleItemsPerChoice
    }
}
