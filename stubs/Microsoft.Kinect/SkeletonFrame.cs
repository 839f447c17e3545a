// Stand-in for the Kinect for Windows SDK v1.8: a skeleton frame and the event that carries it.
using System;

namespace Microsoft.Kinect
{
    public class SkeletonFrameReadyEventArgs : EventArgs
    {
        private readonly SkeletonFrame frame;

        public SkeletonFrameReadyEventArgs(SkeletonFrame frame)
        {
            this.frame = frame;
        }

        public SkeletonFrame OpenSkeletonFrame()
        {
            return frame;
        }
    }

    public class SkeletonFrame : IDisposable
    {
        private readonly Skeleton[] skeletons;

        public SkeletonFrame(Skeleton[] skeletons)
        {
            this.skeletons = skeletons;
        }

        public int SkeletonArrayLength => skeletons.Length;

        public void CopySkeletonDataTo(Skeleton[] skeletonData)
        {
            Array.Copy(skeletons, skeletonData, skeletons.Length);
        }

        /// <summary>
        /// Dispose does nothing in this stub, whereas the SDK's frame releases its data here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
