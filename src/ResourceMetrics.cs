/*
 * Holds a colony's population, food, nest size, gems, offence and defence, and builds localized
 * text summaries of the change between two snapshots. Diff and DiffList both write into one shared
 * static StringBuilder, which each call clears before appending. BeginDiff copies a snapshot into
 * a single static slot that EndDiff and EndDiffList compare against. As a result, only one
 * begin/end pair can be pending at a time, and a second BeginDiff overwrites the first. Defence is
 * not included in either summary.
 */
using UnityEngine;
using System.Text;

namespace AntWar
{
    [System.Serializable]
    public sealed class ResourceMetrics
    {
        /// <summary>
        /// Raised only by the Population setter, and only when the clamped value differs from the
        /// stored one. Reset, CopyFrom and Add write the field directly and never raise it.
        /// </summary>
        public System.Action onPopulationChanged;

        [SerializeField]
        int _population = 0;
        [SerializeField]
        int _food = 0;
        [SerializeField]
        int _nest = 0;
        [SerializeField]
        int _gems = 0;
        [SerializeField]
        float _offence = 0;
        [SerializeField]
        float _defence = 0;

        static StringBuilder s_DiffBuilder = new StringBuilder();
        /// <summary>
        /// Holds a copy rather than a reference, so changes to the object passed to BeginDiff after
        /// the call do not affect the later diff.
        /// </summary>
        static ResourceMetrics s_BeginDiffMetrics = new ResourceMetrics();

        /// <summary>
        /// Appends one entry such as "+3 Food", separated from the previous entry by two spaces,
        /// and skips zero changes. The singular label is chosen only when diff is exactly 1, so -1
        /// gets the plural label.
        /// </summary>
        static void AddToDiff(int diff, string singularLabel, string pluralLabel)
        {
            if (diff == 0)
                return;

            if (s_DiffBuilder.Length != 0)
                s_DiffBuilder.Append("  ");
            s_DiffBuilder.Append(diff > 0 ? '+' : '-');
            s_DiffBuilder.Append(Mathf.Abs(diff));
            s_DiffBuilder.Append(' ');
            s_DiffBuilder.Append(diff == 1 ? singularLabel : pluralLabel);
        }

        static void AddToDiff(int diff, string label)
        {
            AddToDiff(diff, label, label);
        }

        /// <summary>
        /// Entries appear in the order food, nest, population, offence, gems, and the result is an
        /// empty string when nothing changed. Offence is a float difference cast to int, which
        /// truncates toward zero: a change of 2.7 shows as +2, and a change of 0.5 is omitted.
        /// </summary>
        public static string Diff(ResourceMetrics from, ResourceMetrics to)
        {
            s_DiffBuilder.Length = 0;
            AddToDiff(to.Food - from.Food, Localization.Localize("Food"));
            AddToDiff(to.NestSize - from.NestSize, Localization.Localize("Nest"));
            AddToDiff(to.Population - from.Population, Localization.Localize("Population"));
            AddToDiff((int)(to.Offence - from.Offence), Localization.Localize("Offence"));
            AddToDiff(to.Gems - from.Gems, Localization.Localize("Gem"), Localization.Localize("Gem:plural"));
            return s_DiffBuilder.ToString();
        }

        /// <summary>
        /// Puts each non-zero change on its own line, using the localized "AddResource" or
        /// "SubtractResource" format. The absolute amount and the label are passed as format
        /// arguments 0 and 1.
        /// </summary>
        static void AddToDiffList(int diff, string label)
        {
            if (diff == 0)
                return;

            if (s_DiffBuilder.Length != 0)
                s_DiffBuilder.Append("\n");
            string format = Localization.Localize(diff > 0 ? "AddResource" : "SubtractResource");
            s_DiffBuilder.AppendFormat(format, Mathf.Abs(diff), label);
        }

        public static string DiffList(ResourceMetrics from, ResourceMetrics to)
        {
            s_DiffBuilder.Length = 0;
            AddToDiffList(to.Food - from.Food, Localization.Localize("Food"));
            AddToDiffList(to.NestSize - from.NestSize, Localization.Localize("Nest"));
            AddToDiffList(to.Population - from.Population, Localization.Localize("Population"));
            AddToDiffList((int)(to.Offence - from.Offence), Localization.Localize("Offence"));
            // Unlike Diff, gems always use the plural label here, because the line format gives no
            // singular case.
            AddToDiffList(to.Gems - from.Gems, Localization.Localize("Gem:plural"));
            return s_DiffBuilder.ToString();
        }

        public static void BeginDiff(ResourceMetrics from)
        {
            s_BeginDiffMetrics.CopyFrom(from);
        }
        
        public static string EndDiff(ResourceMetrics to)
        {
            return Diff(s_BeginDiffMetrics, to);
        }

        public static string EndDiffList(ResourceMetrics to)
        {
            return DiffList(s_BeginDiffMetrics, to);
        }

        public int Population
        {
            get { return _population; }
            set {
                // Negative values are clamped to 0. For example, setting -5 stores 0, and if the
                // population was already 0, no change event is raised.
                value = Mathf.Max(0, value);
                if (value != _population) {
                    _population = value;
                    if (onPopulationChanged != null)
                        onPopulationChanged();
                }
            }
        }

        public int Food
        {
            get { return _food; }
            set { _food = value; }
        }

        public int NestSize
        {
            get { return _nest; }
            set { _nest = value; }
        }

        public int Gems
        {
            get { return _gems; }
            set { _gems = value; }
        }

        public float Offence
        {
            get { return _offence; }
            set { _offence = value; }
        }

        public float Defence
        {
            get { return _defence; }
            set { _defence = value; }
        }

        /// <summary>
        /// Rolls starting values from the model's base values and deltas. Food starts equal to the
        /// rolled nest size, and offence and defence are taken from the model unchanged.
        /// </summary>
        public void Reset(Model.AntSystemModel model)
        {
            _population = AnarchyRandomUtility.RandomDelta(model.InitialPopulation, model.InitialPopulationDelta);
            _nest = AnarchyRandomUtility.RandomDelta(model.InitialNestSize, model.InitialNestSizeDelta);
            _food = _nest;
            _gems = AnarchyRandomUtility.RandomDelta(model.InitialGems, model.InitialGemsDelta);
            _offence = model.InitialOffence;
            _defence = model.InitialDefence;
        }

        public void Reset()
        {
            _population = 0;
            _nest = 0;
            _food = 0;
            _gems = 0;
            _offence = 0;
            _defence = 0;
        }

        public void CopyFrom(ResourceMetrics other)
        {
            _population = other._population;
            _food = other._food;
            _nest = other._nest;
            _gems = other._gems;
            _offence = other._offence;
            _defence = other._defence;
        }

        /// <summary>
        /// Sums the fields one by one while bypassing the Population setter, so there is no
        /// clamping to zero and no change event.
        /// </summary>
        public void Add(ResourceMetrics other)
        {
            _population += other._population;
            _food += other._food;
            _nest += other._nest;
            _gems += other._gems;
            _offence += other._offence;
            _defence += other._defence;
        }
    }
}
