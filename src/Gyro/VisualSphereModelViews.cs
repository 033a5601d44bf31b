/*
 * Empty view types, one per sphere model, so each model's view has its own component type.
 */
namespace Gyro
{
    public class VisualHexadroneView : VisualSphereView { }

    public class VisualHornetView : VisualSphereView { }

    public class VisualFireballView : VisualSphereView { }

    public class VisualSpeedRayView : VisualSphereView { }

    public class VisualEvoView : VisualSphereView { }

    public class VisualNova9View : VisualSphereView { }
}
