/*
 * Builds a vertical store list under its own UIWidget from the serialized entries. Start creates
 * one template instance per entry, then calls RefreshEntryItems every 0.2 s. Each call picks each
 * entry's next stage item, pushes it to that entry's instance, and re-lays out the list when an
 * instance gains or loses an item. _entryInstances stays index-aligned with Entries. A null slot
 * stands for an entry with no template, or one whose next stage was a market item while the market
 * was disabled, and it is skipped from then on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace AntWar {
    namespace Store {
        [AddComponentMenu("AntWar/Store/Listing Generator")]
        [RequireComponent(typeof(UIWidget))]
        public class StoreListingGenerator : MonoBehaviour {
            /// <summary>
            /// When true, entries whose stages are all bought get a null item and are hidden; when
            /// false, they keep showing their last stage.
            /// </summary>
            [SerializeField]
            bool _hideMaxedEntries;
            
            [SerializeField]
            bool _anchorEntriesToSides = true;
            
            [SerializeField]
            StoreItemTemplate _defaultItemTemplate;
            
            [SerializeField]
            float _spacing = 4;
            
            [SerializeField]
            float _trailingSpace;
            
            [SerializeField]
            List<StoreListingEntry> _entries = new List<StoreListingEntry>();
            
            Transform _cachedTransform;
            List<StoreItemTemplate> _entryInstances; // each corresponds to an entry above
            /// <summary>
            /// Set whenever row visibility may have changed; the next RefreshEntryItems clears it
            /// and runs the layout.
            /// </summary>
            bool _refreshLayout;
            
            public bool HideMaxedEntries
            {
                get { return _hideMaxedEntries; }
                set { _hideMaxedEntries = value; }
            }
            
            public bool AnchorEntriesToSides
            {
                get { return _anchorEntriesToSides; }
                set { _anchorEntriesToSides = value; }
            }
            
            public StoreItemTemplate DefaultItemTemplate {
                get { return _defaultItemTemplate; }
                set { _defaultItemTemplate = value; }
            }
            
            public float Spacing
            {
                get { return _spacing; }
                set { _spacing = value; }
            }
            
            public float TrailingSpace
            {
                get { return _trailingSpace; }
                set { _trailingSpace = value; }
            }
            
            public IList<StoreListingEntry> Entries {
                get { return _entries; }
            }
            
            Transform cachedTransform
            {
                get {
                    if (_cachedTransform == null) {
                        _cachedTransform = transform;
                    }
                    return _cachedTransform;
                }
            }
            
            protected virtual void Start()
            {
                GenerateListing();
                // The first repeat runs immediately, then every 0.2 s, so purchases made elsewhere
                // show up within that interval.
                InvokeRepeating("RefreshEntryItems", 0, .2f);
            }
            
            void GenerateListing()
            {
                if (_entryInstances == null) {
                    _entryInstances = new List<StoreItemTemplate>();
                }
                
                bool isMarketEnabled = Game.Configuration.Market != null;
                
                foreach (var entry in Entries) {
                    // The entry's own template takes precedence over the default. If both are
                    // null, a null slot is added and the entry never appears.
                    var itemTemplate = entry.Template ?? DefaultItemTemplate;
                    if (isMarketEnabled == false) {
                        // If the market is disabled, then do not show the IAP items.
                        var nextStage = entry.FindNextStage();
                        // The market check happens only once, at generation, against the next
                        // stage at that moment.
                        if (nextStage != null && nextStage.Item is Market.IMarketItem) {
                            itemTemplate = null;
                        }
                    }
                    AddEntryFromTemplate(itemTemplate);
                }
                
                // Forces the first layout even when no instance's item switched to or from null.
                _refreshLayout = true;
                RefreshEntryItems();
            }
            
            void AddEntryFromTemplate(StoreItemTemplate template)
            {
                if (template == null) {
                    // Quick hack: Go ahead and add a null entry
                    _entryInstances.Add(null);
                    return;
                }
                StoreItemTemplate entryInstance = Instantiate(template);
                entryInstance.transform.SetParentKeepLocalTransform(cachedTransform);
                _entryInstances.Add(entryInstance);
                
                // Anchors the row's left and right edges to the listing with zero offsets, so each
                // row's width follows the listing's width. ResetAnchors and UpdateAnchors apply
                // the new anchors at once.
                if (AnchorEntriesToSides) {
                    var entryWidget = entryInstance.GetComponent<UIWidget>();
                    if (entryWidget != null) {
                        entryWidget.leftAnchor.target = cachedTransform;
                        entryWidget.leftAnchor.Set(0.0f, 0.0f);
                        entryWidget.rightAnchor.target = cachedTransform;
                        entryWidget.rightAnchor.Set(1.0f, 0.0f);
                        entryWidget.ResetAnchors();
                        entryWidget.UpdateAnchors();
                    }
                }
            }
            
            void RefreshEntryItems()
            {
                for (int i = 0; i < Entries.Count; i++) {
                    var entry = Entries[i];
                    // Requires _entryInstances to have an element for each index of Entries.
                    // GenerateListing provides this only for the entries present when it ran.
                    var instance = _entryInstances[i];
                    if (instance == null) {
                        continue;
                    }
                    
                    // Update stage status
                    int stageIndex = entry.FindIndexOfNextStage();
                    // stage is 1-based: next index 0 gives stage 1, and a fully bought entry
                    // (index -1) gives stage 0.
                    instance.stage = stageIndex + 1;
                    instance.stageCount = entry.Stages.Count;
                    
                    var nextItem = stageIndex != -1 ? entry.Stages[stageIndex].Item : null;
                    
                    // If the item list has been maxed out and maxed entries are shown, use the last item.
                    if (HideMaxedEntries == false && nextItem == null && entry.LastStage != null) {
                        nextItem = entry.LastStage.Item;
                    }
                    
                    // A different item goes through the Item setter, which repopulates and
                    // refreshes the row; the same item only has its state refreshed. Layout is
                    // flagged only when the item switches to or from null, because that is the
                    // only case that changes row visibility.
                    if (nextItem != instance.Item) {
                        if (nextItem == null || instance.Item == null) {
                            _refreshLayout = true;
                        }
                        instance.Item = nextItem;
                    }
                    else {
                        instance.OnRefreshState();
                    }
                }
                
                if (_refreshLayout) {
                    _refreshLayout = false;
                    RefreshLayout();
                }
            }
            
            /// <summary>
            /// y starts at 0 and moves down. Each row with an item is placed at the current y, then
            /// y drops by the row's bounds height plus Spacing. For example, two 50-high rows with
            /// Spacing 4 sit at 0 and -54, and y ends at -108. Rows without an item are deactivated
            /// and take no space.
            /// </summary>
            void RefreshLayout()
            {
                float y = 0;
                foreach (var instance in _entryInstances) {
                    if (instance == null) {
                        continue;
                    }
                    if (instance.Item != null) {
                        var instanceTransform = instance.transform;
                        instanceTransform.localPosition = new Vector3(0, y);
                        instance.gameObject.SetActive(true);
                        y -= NGUIMath.CalculateRelativeWidgetBounds(instanceTransform).size.y + Spacing;
                    }
                    else {
                        instance.gameObject.SetActive(false);
                    }
                }
                
                var widget = GetComponent<UIWidget>();
                // With the example above and TrailingSpace 0, the height becomes 108, which
                // includes the spacing after the last row.
                widget.height = Mathf.RoundToInt(-y + TrailingSpace);
                
                // Refreshes the scrollbars of any enclosing scroll view so they match the new
                // content height.
                var scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
                if (scrollView != null) {
                    scrollView.UpdateScrollbars(true);
                }
            }
        }
    }
}
