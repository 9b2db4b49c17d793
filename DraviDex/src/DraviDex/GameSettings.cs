/*
 * Holds a single reactive AutoAim flag, true by default, created in the constructor with Bind and
 * read or written through the AutoAim property.
 */
using System.Linq.Expressions;
using BRARIMEX.Reactive;

namespace DraviDex
{
    public class GameSettings : ReactiveObject, IGameSettings
    {
        #region Constructors

        public GameSettings()
        {
            mAutoAim = Bind(() => AutoAim, true);
        }

        #endregion

        #region Members

        /// <summary>
        /// Readonly, so the constructor is the only place it can be assigned.
        /// </summary>
        private readonly ReactiveField<bool> mAutoAim;

        #endregion

        #region Calculated Properties

        public bool AutoAim
        {
            get { return mAutoAim; }
            set { mAutoAim.Set(value); }
        }

        #endregion
    }
}
