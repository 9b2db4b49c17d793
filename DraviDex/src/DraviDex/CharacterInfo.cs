/*
 * Stores a character's static data: name, model type, kill score, drop probabilities, skull value
 * range, creature role and family. The fields are serialized for the Unity inspector, set through
 * the constructor and exposed read-only through properties.
 */
using UnityEngine;

namespace DraviDex
{
    [System.Serializable]
    public class CharacterInfo : ICharacterInfo
    {
        [SerializeField]
        private string mCharacterName;
     
        [SerializeField]
        private ModelType mModelType;
        
        [SerializeField]
        private int mScore;
       
        /// <summary>
        /// Stored as whole numbers; the scale of these probabilities is up to the code that reads
        /// them.
        /// </summary>
        [SerializeField]
        private int mPerkDropProbability;
        
        [SerializeField]
        private int mSkullDropProbability;
        
        /// <summary>
        /// Min and max bound the skull value and are stored exactly as given, with no ordering
        /// check.
        /// </summary>
        [SerializeField]
        private int mMinSkullValue;
        
        [SerializeField]
        private int mMaxSkullValue;
       
        [SerializeField]
        private CreatureRole mCreatureRole;
        
        [SerializeField]
        private string mFamily;

        /// <summary>
        /// The argument order differs from the field order: the max skull value comes before the
        /// min, so callers pass (…, pFamily, max, min).
        /// </summary>
        public CharacterInfo(string pCharacterName, ModelType pModelType, int pScore, int pPerkDropProbability, int pSkullDropProbability, CreatureRole pCreatureRole,string pFamily,int  pMaxSkullValue,int pMinSkullValue)
        {
            this.mCharacterName = pCharacterName;
            this.mModelType = pModelType;
            this.mScore = pScore;
            this.mPerkDropProbability = pPerkDropProbability;
            this.mMinSkullValue = pMinSkullValue;
            this.mMaxSkullValue = pMaxSkullValue;
            this.mSkullDropProbability = pSkullDropProbability;
            this.mCreatureRole = pCreatureRole;
            this.mFamily = pFamily;
        }

        public string CharacterName
        {
            get
            {
                return mCharacterName;
            }
        }

        public CreatureRole CreatureRole
        {
            get
            {
                return mCreatureRole;
            }
        }

        public ModelType ModelType
        {
            get
            {
                
                return mModelType;
            }
        }

        public int ScoreForKill
        {
            get
            {
                return mScore;
            }
        }

        public int PerkDropProbability
        {
            get { return mPerkDropProbability; }
        }

        public int SkullDropProbability
        {
            get { return mSkullDropProbability; }
        }

        public int MinSkullValue
        {
            get { return mMinSkullValue; }
        }

        public int MaxSkullValue
        {
            get { return mMaxSkullValue; }
        }

        public string Family
        {
            // Returns an empty string when no family was set, so callers never receive null.
            get { return mFamily ?? string.Empty; }
        }
    }
}
