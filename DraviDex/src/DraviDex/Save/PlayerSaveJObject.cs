/*
 * Keeps a player's save state as a live Json.NET tree. Each scalar property reads and writes a
 * JProperty held in a field, and each collection is an IList view over a JArray that sits under
 * its own property, so the JObject always matches the current values and ToString serializes it.
 * The parameterless constructor builds the tree once and fills it from a new PlayerSaveData; the
 * other two constructors run it first and then overwrite from JSON text or from another
 * IPlayerSaveData. Both Populate overloads change values in place on the same JProperty and JArray
 * instances, so views handed out earlier stay attached. Nested JObject and JProperty subclasses
 * carry each list item and the equipment block, and each fills itself either from a JSON
 * dictionary or from its save-data interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DraviDex.Save
{
    public sealed class PlayerSaveJObject : IPlayerSaveData
    {
        /// <summary>
        /// Each JProperty field is both the storage behind a C# property and the node placed in the
        /// tree, so the string given here is the key written to the JSON and looked up when
        /// loading.
        /// </summary>
        private readonly JProperty mJCoins = new("Coins");

        /// <summary>
        /// Scores is saved under the key "Score", without the trailing s, and Populate(string) only
        /// reads that spelling.
        /// </summary>
        private readonly JProperty mJScore = new("Score");
        private readonly JProperty mJWeapons = new("Weapons");
        private readonly JProperty mJSkins = new("Skins");
        private readonly JProperty mJLevels = new("Levels");
        private readonly JProperty mJStats = new("Stats");
        private readonly JProperty mJAchievements = new("Achievements");
        private readonly JProperty mJRewards = new("Rewards");
        private readonly JProperty mJBoostPack = new("BoostPack");
        private readonly JProperty mJAdBlock = new("AdBlock");
        /// <summary>
        /// A JProperty subclass whose value is a nested object; the same instance is also exposed
        /// as Equipment, so equipment edits land straight in the tree.
        /// </summary>
        private readonly EquipmentProperty mJEquipment = new("Equipment");
        /// <summary>
        /// The typed arrays are the sources the list views wrap. The rewards array is untyped
        /// because its items are plain string JValues that ListConvert converts.
        /// </summary>
        private readonly JArray<WeaponObject> mJWeaponArray = new();
        private readonly JArray<SkinObject> mJSkinArray = new();
        private readonly JArray<LevelObject> mJLevelArray = new();
        private readonly JArray<StatObject> mJStatArray = new();
        private readonly JArray<AchievementObject> mJAchievementArray = new();
        private readonly JArray mJRewardArray = new();

        public PlayerSaveJObject()
        {
            // Scalars start at zero and false so each getter has a value to convert even before
            // the first Populate.
            Coins = 0;
            Scores = 0;
            BoostPack = false;
            AdBlock = false;

            // The very arrays the views wrap are placed under the properties. Populate later
            // refills them with ReplaceAll rather than assigning new arrays, which is what keeps
            // views, tree and JSON output the same data.
            mJWeapons.Value = mJWeaponArray;
            mJSkins.Value = mJSkinArray;
            mJLevels.Value = mJLevelArray;
            mJStats.Value = mJStatArray;
            mJAchievements.Value = mJAchievementArray;
            mJRewards.Value = mJRewardArray;

            Equipment = mJEquipment;
            // The typed views convert only by casting: reading upcasts an element to its
            // interface, and writing casts back to the nested type, so an item that is not already
            // one of those nested objects throws InvalidCastException on Add, Insert or set.
            Weapons = new ListVariant<IWeaponSaveData, WeaponObject>(mJWeaponArray);
            Skins = new ListVariant<ISkinSaveData, SkinObject>(this.mJSkinArray);
            Levels = new ListVariant<ILevelSaveData, LevelObject>(mJLevelArray);
            Stats = new ListVariant<IStatSaveData, StatObject>(mJStatArray);
            Achievements = new ListVariant<IAchievementSaveData, AchievementObject>(mJAchievementArray);
            // Rewards stores each string as its own JValue and reads it back with
            // ToObject<string>, so Rewards.Add("x") appends the JSON string "x" to the array.
            Rewards = new ListConvert<string, JToken>(mJRewardArray, x => new JValue(x), x => x.ToObject<string>());

            // The order of properties here is the order of keys in the serialized output. Each
            // field joins the tree before it has any other parent, so the tree holds these same
            // instances and later setter calls show up in JObject.
            JObject = new JObject(
                mJCoins, mJScore, mJEquipment, 
                mJWeapons, mJSkins, mJLevels, mJStats, mJAchievements, mJRewards, 
                mJBoostPack, mJAdBlock);

            // Runs the interface path of Populate with a new PlayerSaveData, so whatever that
            // object holds becomes the starting state; the constructors below then overwrite it.
            Populate(new PlayerSaveData());
        }

        /// <summary>
        /// Keys absent from the JSON keep the values from the parameterless constructor; for
        /// example {"Coins":5} sets only Coins to 5 and leaves every list as the fresh
        /// PlayerSaveData gave it.
        /// </summary>
        public PlayerSaveJObject(string json) : this()
        {
            Populate(json);
        }

        /// <summary>
        /// Every member is copied from source; list items are copied into new nested objects, so
        /// later changes to source's objects don't reach this tree.
        /// </summary>
        public PlayerSaveJObject(IPlayerSaveData source) : this()
        {
            Populate(source);
        }

        /// <summary>
        /// Root of the tree; its children are the field instances above, so it reflects every
        /// change made through the properties and views.
        /// </summary>
        public JObject JObject { get; private set; }

        /// <summary>
        /// There is no cached copy: each get converts the value currently held under the property,
        /// and each set replaces that value in place.
        /// </summary>
        public int Coins
        {
            get => mJCoins.ToObject<int>();
            set => mJCoins.Value = value;
        }

        public int Scores
        {
            get => mJScore.ToObject<int>();
            set => mJScore.Value = value;
        }

        public bool BoostPack
        {
            get => mJBoostPack.ToObject<bool>();
            set => mJBoostPack.Value = value;
        }

        public bool AdBlock
        {
            get => mJAdBlock.ToObject<bool>();
            set => mJAdBlock.Value = value;
        }

        public IEquipmentSaveData Equipment { get; private set; }
        public IList<IWeaponSaveData> Weapons { get; private set; }
        public IList<ISkinSaveData> Skins { get; private set; }
        public IList<ILevelSaveData> Levels { get; private set; }
        public IList<IStatSaveData> Stats { get; private set; }
        public IList<IAchievementSaveData> Achievements { get; private set; }
        public IList<string> Rewards { get; private set; }

        /// <summary>
        /// JToken.ToString with no arguments gives indented JSON, unlike the nested types, whose
        /// ToString overrides give a single line.
        /// </summary>
        public override string ToString()
        {
            return JObject.ToString();
        }

        /// <summary>
        /// Parses the whole text first, so invalid JSON or a root that is not an object throws
        /// before anything changes. After that each known key is applied in turn and unknown keys
        /// are ignored; a failure partway, such as an array element that is not an object, leaves
        /// the earlier keys already applied.
        /// </summary>
        public void Populate(string json)
        {
            var data = JObject.Parse(json);
            if (data.TryGetValue(mJCoins.Name, out var token))
                Coins = token.ToObject<int>();

            if (data.TryGetValue(mJScore.Name, out token))
                Scores = token.ToObject<int>();

            // The cast requires the Equipment value to be a JSON object; within it, only the keys
            // present replace the current equipment strings.
            if (data.TryGetValue(mJEquipment.Name, out token))
                mJEquipment.Populate((JObject)token);

            // ReplaceAll swaps out the children of the existing array, so the Weapons view still
            // points at it. Each element goes through WeaponObject's dictionary constructor, which
            // starts from an empty name and false flags before copying the keys present.
            if (data.TryGetValue(mJWeapons.Name, out token))
            {
                mJWeaponArray.ReplaceAll(
                    from x in (IEnumerable<JToken>) token
                    select new WeaponObject((JObject) x));
            }

            if (data.TryGetValue(mJSkins.Name, out token))
            {
                mJSkinArray.ReplaceAll(
                    from x in (IEnumerable<JToken>)token
                    select new SkinObject((JObject)x));
            }

            if (data.TryGetValue(mJLevels.Name, out token))
            {
                mJLevelArray.ReplaceAll(
                    from x in (IEnumerable<JToken>)token
                    select new LevelObject((JObject)x)
                    );
            }

            if (data.TryGetValue(mJStats.Name, out token))
            {
                mJStatArray.ReplaceAll(
                    from x in (IEnumerable<JToken>)token
                    select new StatObject((JObject)x)
                    );
            }

            if (data.TryGetValue(mJAchievements.Name, out token))
            {
                mJAchievementArray.ReplaceAll(
                    from x in (IEnumerable<JToken>)token
                    select new AchievementObject((JObject)x)
                    );
            }

            // Each reward is read as a string and ReplaceAll wraps it in a new JValue, so the
            // array holds values the Rewards view can convert back.
            if (data.TryGetValue(mJRewards.Name, out token))
            {
                mJRewardArray.ReplaceAll(
                    from x in (IEnumerable<JToken>)token
                    select x.ToObject<string>()
                    );
            }

            if (data.TryGetValue(mJBoostPack.Name, out token))
                BoostPack = token.ToObject<bool>();

            if (data.TryGetValue(mJAdBlock.Name, out token))
                AdBlock = token.ToObject<bool>();
        }

        /// <summary>
        /// Unlike the JSON overload, this copies every member unconditionally and rebuilds each
        /// list from new nested objects filled from the source items, so no source object is put
        /// into this tree.
        /// </summary>
        public void Populate(IPlayerSaveData data)
        {
            Coins = data.Coins;
            Scores = data.Scores;
            // Copies the three equipment strings into the existing nested object rather than
            // replacing it, so Equipment keeps pointing at the same instance.
            mJEquipment.Populate(data.Equipment);

            mJWeaponArray.ReplaceAll(
                from x in data.Weapons
                select new WeaponObject(x)
            );

            mJSkinArray.ReplaceAll(
                from x in data.Skins
                select new SkinObject(x)
            );

            mJLevelArray.ReplaceAll(
                from x in data.Levels
                select new LevelObject(x)
            );

            mJStatArray.ReplaceAll(
                from x in data.Stats
                select new StatObject(x)
            );

            mJAchievementArray.ReplaceAll(
                from x in data.Achievements
                select new AchievementObject(x)
            );

            // Rewards are wrapped one by one in JValue, matching what the Rewards view writes.
            mJRewardArray.ReplaceAll(
                from x in data.Rewards
                select new JValue(x));

            BoostPack = data.BoostPack;
            AdBlock = data.AdBlock;
        }


        /// <summary>
        /// A JProperty whose value is a three-key object and which also acts as the equipment data.
        /// The three inner fields are placed in that object, so the setters below change the
        /// serialized output.
        /// </summary>
        private sealed class EquipmentProperty : JProperty, IEquipmentSaveData
        {
            private readonly JProperty mJPrimaryWeapon = new("PrimaryWeapon");
            private readonly JProperty mJSecondaryWeapon = new("SecondaryWeapon");
            private readonly JProperty mJSkin = new("Skin");

            public EquipmentProperty(string name) : base(name)
            {
                PrimaryWeapon = string.Empty;
                SecondaryWeapon = string.Empty;
                Skin = string.Empty;

                // The strings are set before the inner object is built, so each inner property
                // already has a value when it joins it.
                Value = new JObject(mJPrimaryWeapon, mJSecondaryWeapon, mJSkin);
            }

            public string PrimaryWeapon
            {
                get => mJPrimaryWeapon.ToObject<string>();
                set => mJPrimaryWeapon.Value = value;
            }

            public string SecondaryWeapon
            {
                get => mJSecondaryWeapon.ToObject<string>();
                set => mJSecondaryWeapon.Value = value;
            }

            public string Skin
            {
                get => mJSkin.ToObject<string>();
                set => mJSkin.Value = value;
            }

            /// <summary>
            /// Only keys present in other change a slot; for example {"Skin":"red"} replaces Skin
            /// and keeps both weapons. Any string-keyed token dictionary is accepted, which a
            /// JObject is.
            /// </summary>
            public void Populate(IDictionary<string, JToken> other)
            {
                if (other.TryGetValue(mJPrimaryWeapon.Name, out var token)) PrimaryWeapon = token.ToObject<string>();
                if (other.TryGetValue(mJSecondaryWeapon.Name, out token)) SecondaryWeapon = token.ToObject<string>();
                if (other.TryGetValue(mJSkin.Name, out token)) Skin = token.ToObject<string>();
            }

            public void Populate(IEquipmentSaveData other)
            {
                Skin = other.Skin;
                PrimaryWeapon = other.PrimaryWeapon;
                SecondaryWeapon = other.SecondaryWeapon;
            }

            /// <summary>
            /// Formatting.None gives one line, and since this is a property, the text includes the
            /// "Equipment" name before the object.
            /// </summary>
            public override string ToString()
            {
                return ToString(Formatting.None);
            }
        }

        /// <summary>
        /// A weapon entry is a JObject that is its own data: its three JProperty fields are added
        /// as its children, so setting Name or a flag changes the JSON inside the Weapons array
        /// directly.
        /// </summary>
        private sealed class WeaponObject : JObject, IWeaponSaveData
        {
            private readonly JProperty mJName = new("Name");
            private readonly JProperty mJUnlocked = new("Unlocked");
            private readonly JProperty mJAcquired = new("Acquired");

            /// <summary>
            /// Values are set before the Add calls so every child has a value once added; the Add
            /// order is the key order in the output.
            /// </summary>
            public WeaponObject()
            {
                Name = string.Empty;
                Unlocked = false;
                Acquired = false;

                Add(mJName);
                Add(mJUnlocked);
                Add(mJAcquired);
            }

            public WeaponObject(IWeaponSaveData other)
                : this()
            {
                Populate(other);
            }

            /// <summary>
            /// Starts from the defaults above and copies only the keys present, so a weapon written
            /// without "Acquired" loads with Acquired false.
            /// </summary>
            public WeaponObject(IDictionary<string, JToken> other)
                : this()
            {
                Populate(other);
            }

            public string Name
            {
                get => mJName.ToObject<string>();
                set => mJName.Value = value;
            }

            public bool Unlocked
            {
                get => mJUnlocked.ToObject<bool>();
                set => mJUnlocked.Value = value;
            }

            public bool Acquired
            {
                get => mJAcquired.ToObject<bool>();
                set => mJAcquired.Value = value;
            }

            public void Populate(IDictionary<string, JToken> other)
            {
                if (other.TryGetValue(mJName.Name, out var token)) Name = token.ToObject<string>();
                if (other.TryGetValue(mJUnlocked.Name, out token)) Unlocked = token.ToObject<bool>();
                if (other.TryGetValue(mJAcquired.Name, out token)) Acquired = token.ToObject<bool>();
            }

            public void Populate(IWeaponSaveData other)
            {
                Name = other.Name;
                Unlocked = other.Unlocked;
                Acquired = other.Acquired;
            }

            public override string ToString()
            {
                return ToString(Formatting.None);
            }
        }

        /// <summary>
        /// Same layout and rules as WeaponObject, with the same three keys, kept as its own type so
        /// the Skins list yields ISkinSaveData items.
        /// </summary>
        private sealed class SkinObject : JObject, ISkinSaveData
        {
            private readonly JProperty mJName = new("Name");
            private readonly JProperty mJUnlocked = new("Unlocked");
            private readonly JProperty mJAcquired = new("Acquired");

            public SkinObject()
            {
                Name = string.Empty;
                Unlocked = false;
                Acquired = false;

                Add(mJName);
                Add(mJUnlocked);
                Add(mJAcquired);
            }

            public SkinObject(ISkinSaveData other)
                : this()
            {
                Populate(other);
            }

            public SkinObject(IDictionary<string, JToken> other)
                : this()
            {
                Populate(other);
            }

            public string Name
            {
                get => mJName.ToObject<string>();
                set => mJName.Value = value;
            }

            public bool Unlocked
            {
                get => mJUnlocked.ToObject<bool>();
                set => mJUnlocked.Value = value;
            }

            public bool Acquired
            {
                get => mJAcquired.ToObject<bool>();
                set => mJAcquired.Value = value;
            }

            public void Populate(IDictionary<string, JToken> other)
            {
                if (other.TryGetValue(mJName.Name, out var token)) Name = token.ToObject<string>();
                if (other.TryGetValue(mJUnlocked.Name, out token)) Unlocked = token.ToObject<bool>();
                if (other.TryGetValue(mJAcquired.Name, out token)) Acquired = token.ToObject<bool>();
            }

            public void Populate(ISkinSaveData other)
            {
                Name = other.Name;
                Unlocked = other.Unlocked;
                Acquired = other.Acquired;
            }

            public override string ToString()
            {
                return ToString(Formatting.None);
            }
        }

        /// <summary>
        /// A level entry with five keys. Highscore is an int and the other three values are bools,
        /// and any key missing from loaded JSON keeps the default set in the parameterless
        /// constructor.
        /// </summary>
        private sealed class LevelObject : JObject, ILevelSaveData
        {
            private readonly JProperty mJName = new("Name");
            private readonly JProperty mJHighscore = new("Highscore");
            private readonly JProperty mJHealthBonus = new("HealthBonus");
            private readonly JProperty mJPerkBonus = new("PerkBonus");
            private readonly JProperty mJUnlocked = new("Unlocked", false);

            public LevelObject()
            {
                Name = string.Empty;
                Highscore = 0;
                HealthBonus = false;
                PerkBonus = false;
                Unlocked = false;

                Add(mJName);
                Add(mJHighscore);
                Add(mJHealthBonus);
                Add(mJPerkBonus);
                Add(mJUnlocked);
            }

            public LevelObject(ILevelSaveData other)
                : this()
            {
                Populate(other);
            }

            public LevelObject(IDictionary<string, JToken> other)
                : this()
            {
                Populate(other);
            }

            public string Name
            {
                get => mJName.ToObject<string>();
                set => mJName.Value = value;
            }

            public int Highscore
            {
                get => mJHighscore.ToObject<int>();
                set => mJHighscore.Value = value;
            }

            public bool HealthBonus
            {
                get => mJHealthBonus.ToObject<bool>();
                set => mJHealthBonus.Value = value;
            }

            public bool PerkBonus
            {
                get => mJPerkBonus.ToObject<bool>();
                set => mJPerkBonus.Value = value;
            }

            public bool Unlocked
            {
                get => mJUnlocked.ToObject<bool>();
                set => mJUnlocked.Value = value;
            }

            /// <summary>
            /// Keys are applied in order, so a Highscore token that can't convert to int throws
            /// after Name has already been set.
            /// </summary>
            public void Populate(IDictionary<string, JToken> other)
            {
                if (other.TryGetValue(mJName.Name, out var token)) Name = token.ToObject<string>();
                if (other.TryGetValue(mJHighscore.Name, out token)) Highscore = token.ToObject<int>();
                if (other.TryGetValue(mJHealthBonus.Name, out token)) HealthBonus = token.ToObject<bool>();
                if (other.TryGetValue(mJPerkBonus.Name, out token)) PerkBonus = token.ToObject<bool>();
                if (other.TryGetValue(mJUnlocked.Name, out token)) Unlocked = token.ToObject<bool>();
            }

            public void Populate(ILevelSaveData other)
            {
                Name = other.Name;
                Highscore = other.Highscore;
                HealthBonus = other.HealthBonus;
                PerkBonus = other.PerkBonus;
                Unlocked = other.Unlocked;
            }

            public override string ToString()
            {
                return ToString(Formatting.None);
            }
        }

        /// <summary>
        /// A stat entry holding a name and an int level under the keys "Name" and "Level".
        /// </summary>
        private sealed class StatObject : JObject, IStatSaveData
        {
            private readonly JProperty mJName = new("Name");
            private readonly JProperty mJLevel = new("Level");

            public StatObject()
            {
                Name = string.Empty;
                Level = 0;

                Add(mJName);
                Add(mJLevel);
            }

            public StatObject(IStatSaveData other)
                : this()
            {
                Populate(other);
            }

            public StatObject(IDictionary<string, JToken> other)
                : this()
            {
                Populate(other);
            }

            public string Name
            {
                get => mJName.ToObject<string>();
                set => mJName.Value = value;
            }

            public int Level
            {
                get => mJLevel.ToObject<int>();
                set => mJLevel.Value = value;
            }

            public void Populate(IDictionary<string, JToken> other)
            {
                if (other.TryGetValue(mJName.Name, out var token)) Name = token.ToObject<string>();
                if (other.TryGetValue(mJLevel.Name, out token)) Level = token.ToObject<int>();
            }

            public void Populate(IStatSaveData other)
            {
                Name = other.Name;
                Level = other.Level;
            }

            public override string ToString()
            {
                return ToString(Formatting.None);
            }
        }

        /// <summary>
        /// Amount is stored under the JSON key "Value", so other JSON must use "Value". Renaming
        /// Amount in C# leaves the format as it is, while changing the string here would make
        /// existing saves load Amount as 0.
        /// </summary>
        private sealed class AchievementObject : JObject, IAchievementSaveData
        {
            private readonly JProperty mJKey = new("Key");
            private readonly JProperty mJAmount = new("Value");

            public AchievementObject()
            {
                Key = string.Empty;
                Amount = 0;

                Add(mJKey);
                Add(mJAmount);
            }

            public AchievementObject(IAchievementSaveData other)
                : this()
            {
                Populate(other);
            }

            public AchievementObject(IDictionary<string, JToken> other)
                : this()
            {
                Populate(other);
            }

            public string Key
            {
                get => mJKey.ToObject<string>();
                set => mJKey.Value = value;
            }

            public int Amount
            {
                get => mJAmount.ToObject<int>();
                set => mJAmount.Value = value;
            }

            public void Populate(IDictionary<string, JToken> other)
            {
                if (other.TryGetValue(mJKey.Name, out var token)) Key = token.ToObject<string>();
                if (other.TryGetValue(mJAmount.Name, out token)) Amount = token.ToObject<int>();
            }

            public void Populate(IAchievementSaveData other)
            {
                Key = other.Key;
                Amount = other.Amount;
            }

            public override string ToString()
            {
                return ToString(Formatting.None);
            }
        }

        /// <summary>
        /// A JArray that also exposes its children as IList&lt;T&gt;, so a typed view can wrap it
        /// while the JSON stays the array itself. Typed reads use as T, so a child of another token
        /// type reads as null rather than throwing; Count, Clear and RemoveAt come from JArray
        /// unchanged.
        /// </summary>
        private class JArray<T> : JArray, IList<T> where T : JToken
        {
            IEnumerator<T> IEnumerable<T>.GetEnumerator()
            {
                foreach (var mToken in this)
                    yield return mToken as T;
            }

            T IList<T>.this[int index]
            {
                get => this[index] as T;
                // Here this[index] is JArray's public JToken indexer, not this explicit one, so
                // the setter stores value without recursing.
                set => this[index] = value;
            }

            public void Add(T item)
            {
                // The cast picks JArray's Add(JToken); with a T argument, the call would bind to
                // this same method and recurse forever. The same holds for Contains, Remove,
                // IndexOf and Insert below.
                Add((JToken) item);
            }

            public bool Contains(T item)
            {
                return Contains((JToken) item);
            }

            /// <summary>
            /// Writes Count items from arrayIndex onward without checking space first, so a short
            /// array throws IndexOutOfRangeException after the items that fit are written.
            /// </summary>
            public void CopyTo(T[] array, int arrayIndex)
            {
                foreach (var mToken in this)
                    array[arrayIndex++] = mToken as T;
            }

            public bool Remove(T item)
            {
                return Remove((JToken) item);
            }

            public int IndexOf(T item)
            {
                return IndexOf((JToken) item);
            }

            public void Insert(int index, T item)
            {
                Insert(index, (JToken) item);
            }
        }

        /// <summary>
        /// A live two-way view over another list. Nothing is cached; every read converts from the
        /// source and every write converts into it. Contains, IndexOf and Remove convert each
        /// source item back and compare it with the default equality of T1, so a reward string is
        /// found by its text.
        /// </summary>
        private class ListConvert<T1, T2> : IList<T1>
        {
            /// <summary>
            /// mCovariance turns a T1 into the stored T2 on every write; mContravariance turns a
            /// stored T2 back into T1 on every read.
            /// </summary>
            private readonly IList<T2> mSource;
            private readonly Converter<T1, T2> mCovariance;
            private readonly Converter<T2, T1> mContravariance;

            public ListConvert(IList<T2> source, Converter<T1, T2> covariance, Converter<T2, T1> contravariance)
            {
                mSource = source;
                mCovariance = covariance;
                mContravariance = contravariance;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public IEnumerator<T1> GetEnumerator()
            {
                foreach (var mObj in mSource)
                    yield return Convert(mObj);
            }

            public void Add(T1 item)
            {
                mSource.Add(Convert(item));
            }

            /// <summary>
            /// Clear, Count, IsReadOnly and RemoveAt work on size or position only, so they go to
            /// the source with no conversion.
            /// </summary>
            public void Clear()
            {
                mSource.Clear();
            }

            public bool Contains(T1 item)
            {
                return IndexOf(item) >= 0;
            }

            public void CopyTo(T1[] array, int arrayIndex)
            {
                foreach (var mObj in mSource)
                    array[arrayIndex++] = Convert(mObj);
            }

            /// <summary>
            /// Finds the first match through IndexOf and removes it by position, returning false
            /// and leaving the source untouched when nothing matches.
            /// </summary>
            public bool Remove(T1 item)
            {
                var index = IndexOf(item);
                if (index >= 0)
                    mSource.RemoveAt(index);
                return index >= 0;
            }

            public int Count => mSource.Count;
            public bool IsReadOnly => mSource.IsReadOnly;

            /// <summary>
            /// Builds a converted copy of the whole source on each call, so Contains and Remove
            /// cost one conversion per item. For the typed views, the conversion is the identity
            /// and the nested types keep JToken's reference equality, so only the same instance
            /// taken from the list is found.
            /// </summary>
            public int IndexOf(T1 item)
            {
                return mSource.Select<T2, T1>(Convert).ToList().IndexOf(item);
            }

            public void Insert(int index, T1 item)
            {
                mSource.Insert(index, Convert(item));
            }

            public void RemoveAt(int index)
            {
                mSource.RemoveAt(index);
            }

            /// <summary>
            /// Each get converts afresh, so for Rewards two reads of one index give equal but
            /// separately built strings; set replaces the source element with the converted value.
            /// </summary>
            public T1 this[int index]
            {
                get => Convert(mSource[index]);
                set => mSource[index] = Convert(value);
            }

            /// <summary>
            /// The two Convert overloads differ only in parameter type, which picks the direction:
            /// from T2 for reads, from T1 for writes.
            /// </summary>
            private T1 Convert(T2 obj)
            {
                return mContravariance(obj);
            }

            private T2 Convert(T1 obj)
            {
                return mCovariance(obj);
            }
        }

        /// <summary>
        /// Fits the case where stored items already implement the exposed type. Reads are an
        /// implicit upcast, and writes cast back to T2, which throws InvalidCastException for any
        /// other implementation of T1.
        /// </summary>
        private class ListVariant<T1, T2> : ListConvert<T1, T2> where T2 : T1
        {
            public ListVariant(IList<T2> source)
                : base(source, x => (T2)x, x => x)
            {
            }
        }
    }
}
