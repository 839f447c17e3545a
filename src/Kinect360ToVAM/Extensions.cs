/*
 * Converts Kinect skeleton data for two uses: drawing on a WPF canvas and lookup tables keyed by
 * joint type. DrawSkeleton adds a red dot for each tracked joint and dark-red bars between fixed
 * joint pairs. DrawPoint and DrawLine both map camera-space positions to pixels through ScaleTo
 * and Scale before placing shapes. Shapes are only ever added, so the caller must clear the canvas
 * between frames. GetJoints and GetBoneOrientations turn the skeleton's collections into
 * dictionaries that the sender reads per joint.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Kinect;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Kinect360ToVAM
{
    public static class Extensions
    {
        // scales body positions to canvas size
        public static Joint ScaleTo(this Joint joint, double width, double height, float skeletonMaxX, float skeletonMaxY)
        {
            // Y is negated before scaling because skeleton Y grows upward while canvas Y grows
            // downward. Z is kept unscaled, and callers use the returned joint.
            joint.Position = new SkeletonPoint()
            {
                X = Scale(width, skeletonMaxX, joint.Position.X),
                Y = Scale(height, skeletonMaxY, -joint.Position.Y),
                Z = joint.Position.Z
            };
            return joint;
        }
        public static Joint ScaleTo(this Joint joint, double width, double height)
        {
            // Treats the skeleton range as ±1 on both axes, so positions from -1 to 1 span the
            // whole canvas.
            return ScaleTo(joint, width, height, 1, 1);
        }
        private static float Scale(double maxPixel, double maxSkeleton, float position)
        {
            // Maps -maxSkeleton..maxSkeleton onto 0..maxPixel. With maxPixel 640 and maxSkeleton
            // 1, position 0.5 gives 320*0.5+320 = 480, and -1.5 gives -160.
            float value = (float)(((maxPixel / maxSkeleton) / 2) * position + (maxPixel / 2));
            // Out-of-range results are clamped to the edge, so a joint beyond the range is drawn
            // on the border instead of off the canvas; the -160 above becomes 0.
            if (value > maxPixel)
            {
                return (float)maxPixel;
            }
            if (value < 0)
            {
                return 0;
            }
            return value;
        }

        // skeletal translation
        public static void DrawSkeleton(this Canvas canvas, Skeleton skeleton)
        {
            if (skeleton == null)
            {
                return;
            }

            foreach (Joint joint in skeleton.Joints)
            {
                // Only joint types ordered at or before FootRight in the JointType enum get a dot.
                if (joint.JointType <= JointType.FootRight)
                {
                    canvas.DrawPoint(joint);
                }
            }

            // Bones are a fixed list of joint pairs. Each call skips itself if either end is
            // untracked, so a partly tracked body draws only its tracked segments.
            canvas.DrawLine(skeleton.Joints[JointType.Head], skeleton.Joints[JointType.ShoulderCenter]);
            canvas.DrawLine(skeleton.Joints[JointType.ShoulderCenter], skeleton.Joints[JointType.ShoulderLeft]);
            canvas.DrawLine(skeleton.Joints[JointType.ShoulderCenter], skeleton.Joints[JointType.ShoulderRight]);

            canvas.DrawLine(skeleton.Joints[JointType.ShoulderCenter], skeleton.Joints[JointType.Spine]);
            canvas.DrawLine(skeleton.Joints[JointType.Spine], skeleton.Joints[JointType.HipCenter]);

            canvas.DrawLine(skeleton.Joints[JointType.HipCenter], skeleton.Joints[JointType.HipLeft]);
            canvas.DrawLine(skeleton.Joints[JointType.HipCenter], skeleton.Joints[JointType.HipRight]);

            // Left Arm
            canvas.DrawLine(skeleton.Joints[JointType.ShoulderLeft], skeleton.Joints[JointType.ElbowLeft]);
            canvas.DrawLine(skeleton.Joints[JointType.ElbowLeft], skeleton.Joints[JointType.WristLeft]);
            canvas.DrawLine(skeleton.Joints[JointType.WristLeft], skeleton.Joints[JointType.HandLeft]);

            // Right Arm
            canvas.DrawLine(skeleton.Joints[JointType.ShoulderRight], skeleton.Joints[JointType.ElbowRight]);
            canvas.DrawLine(skeleton.Joints[JointType.ElbowRight], skeleton.Joints[JointType.WristRight]);
            canvas.DrawLine(skeleton.Joints[JointType.WristRight], skeleton.Joints[JointType.HandRight]);

            // Left Leg
            canvas.DrawLine(skeleton.Joints[JointType.HipLeft], skeleton.Joints[JointType.KneeLeft]);
            canvas.DrawLine(skeleton.Joints[JointType.KneeLeft], skeleton.Joints[JointType.AnkleLeft]);
            canvas.DrawLine(skeleton.Joints[JointType.AnkleLeft], skeleton.Joints[JointType.FootLeft]);

            // Right Leg
            canvas.DrawLine(skeleton.Joints[JointType.HipRight], skeleton.Joints[JointType.KneeRight]);
            canvas.DrawLine(skeleton.Joints[JointType.KneeRight], skeleton.Joints[JointType.AnkleRight]);
            canvas.DrawLine(skeleton.Joints[JointType.AnkleRight], skeleton.Joints[JointType.FootRight]);
        }

        public static void DrawPoint(this Canvas canvas, Joint joint)
        {
            // Only NotTracked is skipped, so joints in any other tracking state are still drawn.
            if (joint.TrackingState == JointTrackingState.NotTracked)
            {
                return;
            }

            joint = joint.ScaleTo(canvas.ActualWidth, canvas.ActualHeight);

            Ellipse ellipse = new Ellipse
            {
                Width = 20,
                Height = 20,
                Fill = new SolidColorBrush(Colors.Red)
            };

            // SetLeft and SetTop place the top-left corner, so half of the 20-pixel size is
            // subtracted to center the dot on the joint.
            Canvas.SetLeft(ellipse, joint.Position.X - ellipse.Width / 2);
            Canvas.SetTop(ellipse, joint.Position.Y - ellipse.Height / 2);

            canvas.Children.Add(ellipse);
        }

        public static void DrawLine(this Canvas canvas, Joint first, Joint second)
        {
            // A bar needs both endpoints; if either end is untracked, the whole segment is
            // dropped.
            if (first.TrackingState == JointTrackingState.NotTracked || second.TrackingState == JointTrackingState.NotTracked)
            {
                return;
            }

            first = first.ScaleTo(canvas.ActualWidth, canvas.ActualHeight);
            second = second.ScaleTo(canvas.ActualWidth, canvas.ActualHeight);

            Line line = new Line
            {
                X1 = first.Position.X,
                Y1 = first.Position.Y,
                X2 = second.Position.X,
                Y2 = second.Position.Y,
                StrokeThickness = 8,
                Stroke = new SolidColorBrush(Colors.DarkRed)
            };
            canvas.Children.Add(line);
        }

        // tracking functions
        public static Dictionary<JointType, Joint> GetJoints(this Skeleton skeleton)
        {
            // ToDictionary throws if two joints share a JointType, so this relies on the
            // collection holding each type once.
            return skeleton.Joints.ToDictionary((joint) => joint.JointType, (joint) => joint);
        }
        // bone orientation
        public static Dictionary<JointType, BoneOrientation> GetBoneOrientations(this Skeleton skeleton)
        {
            BoneOrientationCollection boneOrientations = skeleton.BoneOrientations;
            Dictionary<JointType, BoneOrientation> boneDict = new Dictionary<JointType, BoneOrientation>();

            // Each bone is filed under its start joint if that key is free, otherwise under its
            // end joint. If both keys are already taken, the bone is dropped. The result depends
            // on enumeration order, and a joint gets no entry if every bone touching it was filed
            // under another key.
            foreach (BoneOrientation boneOrientation in boneOrientations)
            {
                if (!boneDict.ContainsKey(boneOrientation.StartJoint))
                {
                    boneDict[boneOrientation.StartJoint] = boneOrientation;
                }
                else if (!boneDict.ContainsKey(boneOrientation.EndJoint))
                {
                    boneDict[boneOrientation.EndJoint] = boneOrientation;
                }
            }
            return boneDict;
        }


    }
}
