namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Util.ESignature
{
    /// <summary>
    /// Values of ESignatureObject.Orientation (a plain int, as the template XML stores it): 1 lays
    /// the signatures out left to right (the default), 2 top to bottom.
    /// </summary>
    public static class EnumESignatureOrientation
    {
        public const int Horizontal = 1;
        public const int Vertical = 2;
    }
}
