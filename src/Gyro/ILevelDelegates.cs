/*
 * Declares the callback a level uses to hand over each sound emitter it builds.
 */
namespace Gyro
{
    public class ILevelDelegates
    {
        public delegate void SoundEmitterCreated(SoundEmitter emitter);
    }
}
