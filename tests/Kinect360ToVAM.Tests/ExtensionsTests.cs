/*
 * Tests the Kinect360ToVAM extension methods against the stub Kinect types. ScaleTo must map
 * skeleton-space positions onto a canvas. GetJoints and GetBoneOrientations must turn a Skeleton
 * into lookups keyed by JointType. Each test builds its input in memory, so no sensor is needed.
 */
using System;
using System.Linq;
using Microsoft.Kinect;
using Xunit;

namespace Kinect360ToVAM.Tests
{
    public class ExtensionsTests
    {
        /// <summary>
        /// Z is fixed at 2 so that the first case can check that ScaleTo leaves depth unchanged
        /// while it moves X and Y.
        /// </summary>
        private static Joint At(float x, float y)
        {
            return new Joint { Position = new SkeletonPoint { X = x, Y = y, Z = 2 } };
        }

        [Fact]
        public void ScaleToPutsTheCentreAtTheCanvasCentreFlipsYAndClampsToTheEdges()
        {
            SkeletonPoint centre = At(0, 0).ScaleTo(640, 480).Position;
            Assert.Equal(320f, centre.X);
            Assert.Equal(240f, centre.Y);
            Assert.Equal(2f, centre.Z);

            // 0.5 lands at 320 + 160 = 480 across and 240 − 120 = 120 down, so one metre spans
            // half the canvas on each axis and positive Y goes up the screen.
            SkeletonPoint upperRight = At(0.5f, 0.5f).ScaleTo(640, 480).Position;
            Assert.Equal(480f, upperRight.X);
            Assert.Equal(120f, upperRight.Y);

            // At 3 metres the point would fall past the edge, so it must be clamped to 640 and 0
            // rather than go off the canvas.
            SkeletonPoint pastUpperRight = At(3, 3).ScaleTo(640, 480).Position;
            Assert.Equal(640f, pastUpperRight.X);
            Assert.Equal(0f, pastUpperRight.Y);

            SkeletonPoint pastLowerLeft = At(-3, -3).ScaleTo(640, 480).Position;
            Assert.Equal(0f, pastLowerLeft.X);
            Assert.Equal(480f, pastLowerLeft.Y);
        }

        [Fact]
        public void GetJointsKeysEachOfTheTwentyJointsByItsOwnTypeInPacketOrder()
        {
            var joints = new Skeleton().GetJoints();

            // Assert.Equal on sequences compares order too, so the keys must follow the enum's
            // declaration order, not just hold the same set.
            Assert.Equal(Enum.GetValues(typeof(JointType)).Cast<JointType>(), joints.Keys);
            Assert.All(joints, pair => Assert.Equal(pair.Key, pair.Value.JointType));
        }

        [Fact]
        public void GetBoneOrientationsGivesEveryJointTheBoneThatEndsAtIt()
        {
            var bones = new Skeleton().GetBoneOrientations();

            // The stub makes one bone per joint, including the hip centre's bone at the root, so
            // 20 entries are expected.
            Assert.Equal(20, bones.Count);
            foreach (JointType jt in Enum.GetValues(typeof(JointType)))
            {
                Assert.Equal(jt, bones[jt].EndJoint);
            }
        }
    }
}
