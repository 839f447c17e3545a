// Stand-in for the Kinect for Windows SDK v1.8: the bone from a joint's parent to that joint. Working out
// its rotation is the sensor runtime's work, which this stand-in does not do: it holds the identity rotation.
namespace Microsoft.Kinect
{
    public class BoneOrientation
    {
        internal BoneOrientation(JointType startJoint, JointType endJoint)
        {
            StartJoint = startJoint;
            EndJoint = endJoint;
        }

        public JointType StartJoint { get; }

        public JointType EndJoint { get; }

        public BoneRotation AbsoluteRotation { get; } = new BoneRotation();
    }

    public class BoneRotation
    {
        public Vector4 Quaternion { get; } = new Vector4 { W = 1 };
    }

    public struct Vector4
    {
        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }

        public float W { get; set; }
    }
}
