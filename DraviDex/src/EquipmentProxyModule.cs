/*
 * Creates one EquipmentProxy during Load and binds it as the constant IEquipmentProxy; Start
 * forwards to it, so Load must run first or equipmentProxy is still null.
 */
using UNinja;

public class EquipmentProxyModule : UNinjaModule
{
    public EquipmentProxy equipmentProxy;

    public override void Load()
    {
        equipmentProxy = new EquipmentProxy();
        this.Bind<IEquipmentProxy>().ToConstant(equipmentProxy);
    }

    public void Start()
    {
        equipmentProxy.Start();
    }
}
