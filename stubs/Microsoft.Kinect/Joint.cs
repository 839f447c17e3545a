// Stand-in for the Kinect for Windows SDK v1.8: a body joint and its position in skeleton space (metres).
namespace Microsoft.Kinect
{
    // the SDK's order, which is the order of the packet that VAM reads
    public enum JointType
    {
        HipCenter,
        Spine,
        ShoulderCenter,
        Head,
        ShoulderLeft,
        ElbowLeft,
        WristLeft,
        HandLeft,
        ShoulderRight,
        ElbowRight,
        WristRight,
        HandRight,
        HipLeft,
        KneeLeft,
        AnkleLeft,
        FootLeft,
        HipRight,
        KneeRight,
        AnkleRight,
        FootRight
    }

    public enum JointTrackingState
    {
        NotTracked,
        Inferred,
        Tracked
    }

    public struct Joint
    {
        public JointType JointType { get; internal set; }

        public SkeletonPoint Position { get; set; }

        public JointTrackingState TrackingState { get; internal set; }
    }

    public struct SkeletonPoint
    {
        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }
    }
}
