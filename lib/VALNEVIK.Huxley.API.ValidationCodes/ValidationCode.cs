namespace VALNEVIK.Huxley.API.ValidationCodes
{
    /// <summary>
    /// The validation codes of the inventory events, under the group name the receive-item service uses.
    /// </summary>
    public static class ValidationCode
    {
        public const ValidationFramework.ValidationCodes InventoryNegative = ValidationFramework.ValidationCodes.InventoryNegative;

        public const ValidationFramework.ValidationCodes InventoryNegativeForItemAtLocation = ValidationFramework.ValidationCodes.InventoryNegativeForItemAtLocation;

        public const ValidationFramework.ValidationCodes InventoryNegativeWarning = ValidationFramework.ValidationCodes.InventoryNegativeWarning;

        public const ValidationFramework.ValidationCodes InventoryNegativeByItemAndLocationWarning = ValidationFramework.ValidationCodes.InventoryNegativeByItemAndLocationWarning;
    }
}
