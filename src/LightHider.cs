/*
 * Turns off two point lights on the Merc armature when the component wakes, and turns them back on
 * and removes itself once a different skin is applied to its own body. During a stage the lights
 * are looked up under the model that SkinEvents.GetModelFromEventBody returns for this object;
 * otherwise they are looked up under this component's own transform. The handler is added to
 * EventSub.DifferentSkinAppliedGlobal in Awake and removed in OnDestroy.
 */
using MwSkinAdditions;
using RoR2;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TorveVan
{
    public class LightHider : MonoBehaviour
    {
        private void Awake()
        {
            EventSub.DifferentSkinAppliedGlobal += RemoveLightHider;

            TrySetLights(false);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void TrySetLights(bool isActive)
        {
            // A live Stage.instance selects the run path; without one, the lobby path is used.
            if (Stage.instance)
            {
                TrySetLightsRun(isActive);
                return;
            }

            TrySetLightsLobby(isActive);
        }

        private void TrySetLightsLobby(bool isActive)
        {
            // The lobby chest light is named "Point Light (1)", while the run path uses "Point
            // Light".
            SafeSetActive(transform, "MercArmature/ROOT/base/stomach/chest/Point Light (1)", isActive);
            SafeSetActive(transform, "MercArmature/ROOT/base/stomach/chest/SwingCenter/SwordBase/Point Light", isActive);
        }

        private void TrySetLightsRun(bool isActive)
        {
            GameObject model = SkinEvents.GetModelFromEventBody(gameObject);

            if (model)
            {
                SafeSetActive(model.transform, "MercArmature/ROOT/base/stomach/chest/Point Light", isActive);
                SafeSetActive(model.transform, "MercArmature/ROOT/base/stomach/chest/SwingCenter/SwordBase/Point Light", isActive);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void SafeSetActive(Transform parent, string childPath, bool isActive)
        {
            Transform targetChild = parent.Find(childPath);
            // A missing child path makes Find return null, and the light is skipped silently.
            if (targetChild)
            {
                targetChild.gameObject.SetActive(isActive);
            }
        }

        private void RemoveLightHider(GameObject body)
        {
            // The event is raised for every body, so only a matching object reacts.
            if (body == gameObject)
            {
                // The lights are restored before Destroy so they do not stay hidden after the
                // component is gone.
                TrySetLights(true);

                Destroy(this);
            }
        }

        private void OnDestroy()
        {
            EventSub.DifferentSkinAppliedGlobal -= RemoveLightHider;
        }
    }
}
