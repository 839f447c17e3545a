// Stand-in for the Kinect for Windows SDK v1.8: a Kinect 360 sensor. No device is read here,
// so no sensor is attached and none raises SkeletonFrameReady.
using System;
using System.Collections.Generic;

namespace Microsoft.Kinect
{
    public enum KinectStatus
    {
        Connected
    }

    public class KinectSensor
    {
        public static IEnumerable<KinectSensor> KinectSensors { get; } = new KinectSensor[0];

        public KinectStatus Status { get; }

        public SkeletonStream SkeletonStream { get; } = new SkeletonStream();

        public event EventHandler<SkeletonFrameReadyEventArgs> SkeletonFrameReady;

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }

    public class SkeletonStream
    {
        public void Enable()
        {
        }
    }
}
