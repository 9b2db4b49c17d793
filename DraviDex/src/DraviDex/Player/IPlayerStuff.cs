/*
 * Groups the player's payment account, equipment, boost pack, scores and ad-block flag, with
 * change notification.
 */
using System.ComponentModel;

using BRARIMEX.Payments;


namespace DraviDex.Player
{
    public interface IPlayerStuff : INotifyPropertyChanged
    {
        IPaymentAccount Account { get; }

        IPlayerEquipment Equipment { get; }

        bool HasBoostPack { get; set; }

        int Scores { get; set; }

        bool Adblock { get; set; }
    }
}
