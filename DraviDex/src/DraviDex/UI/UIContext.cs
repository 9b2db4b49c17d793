namespace DraviDex.UI
{
    /// <summary>
    /// Static values published for the interface. The tower sets its health here when it spawns.
    /// </summary>
    public static class UIContext
    {
        public static RemoteProperty<float> TowerHpProperty { get; set; }
    }
}
