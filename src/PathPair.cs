using System;

namespace TorveVan
{
    /// <summary>
    /// One entry of AddDynamicColliders: path1 leads from its object to a DynamicBone (empty for
    /// the object itself), path2 from the model root to a DynamicBoneCollider.
    /// </summary>
    [Serializable]
    public class PathPair
    {
        public string path1;
        public string path2;
    }
}
