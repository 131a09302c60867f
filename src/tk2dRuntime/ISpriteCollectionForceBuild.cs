using UnityEngine;

namespace tk2dRuntime
{
	/// <summary>
	/// When implemented allows the SpriteCollectionDataProvider to automatically rebuild the collection
	/// when necessary
	/// </summary>
	public interface ISpriteCollectionForceBuild
	{
        /// <summary>
        /// Whether this object depends on the given collection, so ForceBuild applies.
        /// </summary>
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
        void ForceBuild();
    }
}
