/*
 * Builds sphere views from a model and its tire, body and core levels, each on a new object
 * carrying the view component type given for that model. Slot views are kept by slot index and
 * parked inactive under this object until used. Ghost spheres get a game controller of the type
 * their view names and are not kept here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Keeps the views of the player's spheres by slot, hidden under itself while unused, and
    /// makes ghost spheres.
    /// </summary>
    public class SphereManager : MonoBehaviour
    {
        /// <summary>
        /// A second view added for the same slot replaces the stored entry; the earlier view object
        /// is left where it is.
        /// </summary>
        private readonly Dictionary<int, VisualSphereView> views = new Dictionary<int, VisualSphereView>();

        public VisualSphereView GetViewByIndex(int slotIndex)
        {
            VisualSphereView view;
            // An unknown slot leaves view null, so callers get null rather than an exception.
            views.TryGetValue(slotIndex, out view);
            return view;
        }

        public VisualSphereView AddSphereView(GyroSphereData sphereData, SlotInfoVO slotInfo)
        {
            SlotVisualInfo visual = slotInfo.visualInfo;
            VisualSphereView view = CreateView(sphereData.model, visual.tireLevel, visual.bodyLevel, visual.coreLevel, string.Empty);
            views[sphereData.slotIndex] = view;
            // A new slot view starts hidden and parked, just like a returned one.
            ReturnSphere(view);
            return view;
        }

        public void ReturnSphere(VisualSphereView view)
        {
            view.gameObject.SetActive(false);
            view.transform.SetParent(transform);
        }

        public static VisualSphereGameController CreateGhostSphere(GyroSphereModels model, int tireLevel, int bodyLevel, int coreLevel, string playerName)
        {
            VisualSphereView view = CreateView(model, tireLevel, bodyLevel, coreLevel, playerName);
            // The view supplies the controller type, so each view type picks its own; the cast
            // needs that type to derive from VisualSphereGameController.
            var controller = (VisualSphereGameController)view.gameObject.AddComponent(view.GetGameControllerType());
            controller.SetView(view);
            return controller;
        }

        static VisualSphereView CreateView(GyroSphereModels model, int tireLevel, int bodyLevel, int coreLevel, string playerName)
        {
            GameObject go = new GameObject(GyroSphereDetails.GetName(model));
            var view = (VisualSphereView)go.AddComponent(GyroSphereDetails.GetDetails(model).viewType);
            view.Init(false, playerName);
            view.SetLevels(tireLevel, bodyLevel, coreLevel);
            return view;
        }
    }
}
