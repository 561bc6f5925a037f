using UnityEngine;

namespace DynamicSkins
{
    /// <summary>
    /// One physics piece of an outfit: a prefab from the bundle that hangs from a model bone. The
    /// body, token and number are registered again through DynamicSkinManager.AddModification,
    /// which is where the manager reads them.
    /// </summary>
    public class Modification
    {
        public readonly string prefabName;
        public readonly string parentBoneName;
        /// <summary>
        /// When true, the piece's bones are spliced into the body renderer's bones at its number.
        /// </summary>
        public readonly bool affectsBaseModel;
        /// <summary>
        /// Loaded when the piece is made, so the bundle must be loaded by then. Null when the
        /// bundle lacks it.
        /// </summary>
        public readonly GameObject prefab;
        public DynamicBoneData dynamicBoneData;

        public Modification(string prefabName, string parentBoneName, string bodyName, string skinNameToken, int number, bool affectsBaseModel, AssetBundle assetBundle)
        {
            this.prefabName = prefabName;
            this.parentBoneName = parentBoneName;
            this.affectsBaseModel = affectsBaseModel;
            prefab = assetBundle.LoadAsset<GameObject>(prefabName);
        }
    }
}
