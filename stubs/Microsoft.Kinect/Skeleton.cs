// Stand-in for the Kinect for Windows SDK v1.8: a tracked body, its 20 joints and the bones between them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Kinect
{
    public enum SkeletonTrackingState
    {
        NotTracked,
        PositionOnly,
        Tracked
    }

    public class Skeleton
    {
        // each joint's parent in the body, in JointType order, so that parents come before their children
        private static readonly JointType[] Parents =
        {
            JointType.HipCenter, JointType.HipCenter, JointType.Spine, JointType.ShoulderCenter,
            JointType.ShoulderCenter, JointType.ShoulderLeft, JointType.ElbowLeft, JointType.WristLeft,
            JointType.ShoulderCenter, JointType.ShoulderRight, JointType.ElbowRight, JointType.WristRight,
            JointType.HipCenter, JointType.HipLeft, JointType.KneeLeft, JointType.AnkleLeft,
            JointType.HipCenter, JointType.HipRight, JointType.KneeRight, JointType.AnkleRight
        };

        public SkeletonTrackingState TrackingState { get; set; }

        public int TrackingId { get; set; }

        public JointCollection Joints { get; } = new JointCollection();

        public BoneOrientationCollection BoneOrientations { get; } = new BoneOrientationCollection(
            Parents.Select((parent, end) => new BoneOrientation(parent, (JointType)end)));
    }

    public class JointCollection : IEnumerable<Joint>
    {
        private readonly Joint[] joints = new Joint[(int)JointType.FootRight + 1];

        public JointCollection()
        {
            for (int i = 0; i < joints.Length; i++)
            {
                joints[i] = new Joint { JointType = (JointType)i };
            }
        }

        /// <summary>
        /// This indexer is read-only in this stub, while the SDK's JointCollection also lets a
        /// joint be set by type.
        /// </summary>
        public Joint this[JointType jointType]
        {
            get { return joints[(int)jointType]; }
        }

        public IEnumerator<Joint> GetEnumerator()
        {
            return ((IEnumerable<Joint>)joints).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// This stub offers no indexer by JointType, unlike the SDK's collection, so bones can only be
    /// enumerated.
    /// </summary>
    public class BoneOrientationCollection : IEnumerable<BoneOrientation>
    {
        private readonly List<BoneOrientation> bones;

        internal BoneOrientationCollection(IEnumerable<BoneOrientation> bones)
        {
            this.bones = bones.ToList();
        }

        public IEnumerator<BoneOrientation> GetEnumerator()
        {
            return bones.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
