/*
 * Represents layers and layer groups in one class, told apart by Type, and stores them all in the
 * shared Layout.Layers list. Group membership is kept through GroupId. Its setter finds the old
 * and new groups by Id and moves the layer from one group's Children to the other's, so a group
 * must already be in Layout.Layers when a member is assigned to it. Delete detaches widgets and
 * members before disposing. The name helpers pick a name that no layer uses yet.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace AtFormula
{
    /// <summary>
    /// レイヤーまたはレイヤーグループです。
    /// ユーザーがレイヤーに置いていないウィジェットは、予約接頭辞ELY_で始まる自動生成レイヤーに置かれます。
    /// </summary>
    public class AtLayer : AtFormulaBase, IDisplayNamed
    {
        public const bool SHOW_AT_STARTUP_DEFAULT = true;
        public const bool LOCKED_DEFAULT = false;
        public const string AUTOGEN_PREFIX = "ELY_";

        private string _id;
        private string _name;
        private LayerType _type;
        private string _groupId;
        private bool _showAtStartup = SHOW_AT_STARTUP_DEFAULT;
        private bool _locked = LOCKED_DEFAULT;

        /// <summary>
        /// Every lookup in this class goes through Layers of the single AtFormula instance.
        /// </summary>
        private static AtLayout Layout => AtFormula.Instance.Layout;

        public AtLayer(string id, string name, LayerType type)
        {
            _id = id;
            _name = name;
            _type = type;
        }

        public string Id { get => _id; set => SetProperty(ref _id, value); }

        public string Name { get => _name; set => SetProperty(ref _name, value); }

        public string DisplayName => Name;

        public LayerType Type { get => _type; set => SetProperty(ref _type, value); }

        /// <summary>
        /// 所属するレイヤーグループのID
        /// </summary>
        public string GroupId
        {
            get => _groupId;
            set
            {
                // The old group is looked up before the field changes. FindById returns null for a
                // null Id, so moving into or out of no group needs no special case.
                var prev = FindById(_groupId);
                if (SetProperty(ref _groupId, value))
                {
                    prev?.Children.Remove(this);
                    // If no layer has the new Id, the Id is still stored, but no group's Children
                    // receives this layer.
                    FindById(value)?.Children.Add(this);
                }
            }
        }

        public bool ShowAtStartup { get => _showAtStartup; set => SetProperty(ref _showAtStartup, value); }

        public bool Locked { get => _locked; set => SetProperty(ref _locked, value); }

        /// <summary>
        /// レイヤーに置かれたウィジェット
        /// </summary>
        public ObservableCollection<AtWidget> Widgets { get; } = new ObservableCollection<AtWidget>();

        /// <summary>
        /// レイヤーグループに属するレイヤー
        /// </summary>
        public ObservableCollection<AtLayer> Children { get; } = new ObservableCollection<AtLayer>();

        /// <summary>
        /// 子（ウィジェットまたはレイヤー）がなく、強制せずに削除できるか否か
        /// </summary>
        public bool CanDelete()
        {
            // A layer counts its widgets and a group counts its member layers; the other list is
            // ignored.
            return IsLayer(this) ? Widgets.Count == 0 : Children.Count == 0;
        }

        /// <summary>
        /// 削除する。子を持つ場合はforceの時のみ削除し、子は外される。
        /// </summary>
        public bool Delete(bool force)
        {
            if (!CanDelete() && !force)
            {
                return false;
            }
            foreach (var widget in Widgets.ToList())
            {
                widget.Layer = null;
            }
            foreach (var child in Children.ToList())
            {
                // Members become top-level: the GroupId setter removes each of them from this
                // group's Children, hence the snapshot.
                child.GroupId = null;
            }
            Dispose();
            return true;
        }

        protected override void OnDispose()
        {
            // The layer leaves its own group's Children before it is removed from Layout.Layers.
            FindById(GroupId)?.Children.Remove(this);
            Layout.Layers.Remove(this);
        }

        public static AtLayer CreateLayer(string name, string groupId)
        {
            // The "N" format gives 32 hexadecimal digits with no hyphens.
            var layer = new AtLayer(Guid.NewGuid().ToString("N"), name, LayerType.LAYER);
            Layout.Layers.Add(layer);
            // Going through the setter is what adds the layer to the group's Children. A null
            // groupId leaves the layer top-level, and nothing is published because SetProperty
            // sees no change.
            layer.GroupId = groupId;
            return layer;
        }

        public static AtLayer CreateLayerGroup(string name, string groupId)
        {
            var group = new AtLayer(Guid.NewGuid().ToString("N"), name, LayerType.GROUP);
            Layout.Layers.Add(group);
            group.GroupId = groupId;
            return group;
        }

        public static string GetUniqueLayerName(string baseName)
        {
            return GetUniqueName(baseName ?? "Layer");
        }

        public static string GetUniqueLayerGroupName(string baseName)
        {
            return GetUniqueName(baseName ?? "Group");
        }

        /// <summary>
        /// Tries baseName, then baseName1, baseName2 and so on until no layer has that name. For
        /// example, with layers named Layer and Layer1, it returns Layer2. The comparison is
        /// case-sensitive.
        /// </summary>
        private static string GetUniqueName(string baseName)
        {
            var name = baseName;
            for (var i = 1; Layout.Layers.Any(x => x.Name == name); i++)
            {
                name = baseName + i;
            }
            return name;
        }

        public static AtLayer FindById(string id)
        {
            // Returns null at once for a null Id; otherwise returns the first layer with that Id,
            // or null if there is none.
            return id == null ? null : Layout.Layers.FirstOrDefault(x => x.Id == id);
        }

        public static bool IsLayer(AtLayer layer)
        {
            return layer.Type == LayerType.LAYER;
        }

        public static bool IsLayerGroup(AtLayer layer)
        {
            return layer.Type == LayerType.GROUP;
        }

        /// <summary>
        /// ユーザーが作成したレイヤー（自動生成でない）か否か
        /// </summary>
        public static bool IsNonAutogenLayer(AtLayer layer)
        {
            return IsLayer(layer) && !layer.Name.StartsWith(AUTOGEN_PREFIX);
        }
    }
}
