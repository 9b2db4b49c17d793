/*
 * Builds the achievements list and settles its rewards. On Start, one row per achievement is
 * instantiated under the table, bound to an AchieveViewModel and watched for progress, so a
 * completion notice appears once. A row's reward request is checked again, deposited as gold into
 * the player account and marked received on success, and then the save is written.
 * CheckAchievemnts separately offers a prompt that opens the achievements window while any
 * completed reward is unclaimed.
 */
using DraviDex.Data;
using DraviDex.Finances;
using DraviDex.Player;
using VALTANIX;
using BRARIMEX.Reactive.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using UniBinding;
using UnityEngine;

namespace DraviDex.UI
{
    using BRARIMEX.Payments;

    public class AchieveWindowViewModel : ViewModel
    {
        private DescriptionWindow _window;

        /// <summary>
        /// Holds achievements already announced or already complete when the rows were built.
        /// HashSet.Add returning false is what blocks a second notice.
        /// </summary>
        private readonly HashSet<IAchievementData> _announced = new HashSet<IAchievementData>();

        public DraviDex.Data.IHunterDb Database { get; set; }

        public DraviDex.Player.IPlayerStuff PlayerStuff { get; set; }

        public IAchievementRepository Achievements
        {
            get { return (this.Database != null) ? this.Database.Achievements : null; }
        }

        public IPaymentAccount Account
        {
            get { return (this.PlayerStuff != null) ? this.PlayerStuff.Account : null; }
        }

        public UITable table;

        public GameObject prefab;

        public override void Start()
        {
            base.Start();
            this.CreatePrefabs();
        }

        public void CheckAchievemnts()
        {
            if (this.Achievements == null) return;

            // The prompt appears only if at least one achievement is complete and its reward not
            // yet received.
            if (!this.Achievements.Any(x => x.IsComplete() && !x.HasReceived)) return;

            // The dialog copy is made once and reused, so its selection handler is attached a
            // single time however often this runs.
            if (this._window == null)
            {
                this._window = VALTANIX.UIWindow.GetWindow<DescriptionWindow>().Duplicate();
                this._window.HeaderText = "Achievements";
                this._window.MessageText = "You have completed achievements and can get reward!";
                this._window.ConfirmText = "Get Now!";

                this._window.DialogSelected += (window, entry) =>
                    {
                        if (entry == UIDialogOption.Confirm)
                        {
                            UIWindow.OpenWindow("Achievements");
                        }
                    };
            }

            this._window.OpenWindow();
        }

        private void CreatePrefabs()
        {
            int i = 0;

            foreach (var achievementData in this.Achievements)
            {
                var ch = (GameObject)GameObject.Instantiate(this.prefab);
                // The running index keeps names distinct even when two achievements share a name,
                // e.g. Achievement[0] - X and Achievement[1] - X.
                ch.name = string.Format("Achievement[{0}] - {1}", i++,achievementData.Name);
                ch.transform.parent = this.table.transform;
                // Scale and position are reset after reparenting, because assigning
                // transform.parent keeps the object's world transform.
                ch.transform.localScale = this.prefab.transform.localScale;
                ch.transform.localPosition = Vector3.zero;

                // Progress is watched so a pop-up shows at the moment an achievement reaches its
                // requirement; one complete already was announced before.
                if (achievementData.IsComplete()) this._announced.Add(achievementData);
                achievementData.OnPropertyChanged(x => x.Progress, OnAchievementProgressChanged);

                var vm = ch.GetViewModel<AchieveViewModel>();
                vm.AchievementData = achievementData;
                // Rebuilds the table layout whenever the row's Minimize flag changes, which
                // happens once its reward is both complete and received.
                vm.OnPropertyChanged(x => x.Minimize, () => {this.table.repositionNow = true;});

                vm.GettingReward += OnGettingReward;
            }

            // One reposition after all rows are added lays out the initial list.
            this.table.repositionNow = true;

        }

        private void OnAchievementProgressChanged(IAchievementData achievementData)
        {
            // Fires once, when progress first reaches or passes Required.
            if (!achievementData.IsComplete() || !this._announced.Add(achievementData)) return;

            NotifyWindow.NotifyContext info = new NotifyWindow.NotifyContext
            {
                HeaderText = "Achievement Complete!",
                MessageText = achievementData.Name,
                SpriteName = "Achievement",
            };

            UIWindow.GetWindow<NotifyWindow>().Display(new[] { info });
        }

        private void OnGettingReward(AchieveViewModel sender)
        {
            if (this.Account == null) return;

            var achievementData = sender.AchievementData;

            // Checked again here because GetReward checks only completion. After a successful
            // deposit HasReceived is true, so a second request pays nothing.
            if (!achievementData.IsComplete() || achievementData.HasReceived) return;

            var payment = new Payment(new Gold((decimal)sender.AchievementData.Reward), PaymentOperation.Deposit);

            var result = this.Account.ExecutePayment(payment);

            // HasReceived is set only when the deposit succeeds, so a failed deposit leaves the
            // reward claimable.
            if (result == PaymentAccountError.None)
            {
                achievementData.HasReceived = true;
            }
            else
            {
                Debug.Log("Achievement Deposit Error = " + result);
            }

            // The save runs whether or not the deposit succeeded.
            SaveUtils.Save<DraviDex.Save.PlayerSave>();
        }
    }
}
