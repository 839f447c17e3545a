/*
 * Follows one person with a Kinect sensor and streams that person's pose over UDP to a peer that
 * contacts port 6360. On load the window binds the socket and starts the skeleton stream. Each
 * SkeletonFrameReady event first reads at most one control datagram ('E' connects, '`'
 * disconnects, and its sender becomes the reply address). It then picks the followed skeleton,
 * optionally redraws it, packs positions, rotations and tracking states into a fixed 640-byte
 * buffer, and sends it while connected. Closing stops the sensor and sends '`' to the last peer.
 */
using Microsoft.Kinect;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Kinect360ToVAM
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The socket and endpoints are static, so every MainWindow instance shares them. remote
        /// starts as loopback port 0, which Closing treats as no peer seen yet.
        /// </summary>
        static Socket udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        static IPEndPoint ipep = new IPEndPoint(IPAddress.Any, 6360);
        static IPEndPoint sender = new IPEndPoint(IPAddress.Loopback, 0);
        static EndPoint remote = sender;
        KinectSensor sensor;
        Skeleton skeleton;
        /// <summary>
        /// TrackingId of the followed skeleton; 0 means none is followed.
        /// </summary>
        int activeID = 0;
        bool showSkeleton = false;
        bool connected = false;
        public MainWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Bytes 0–239 hold X, Y, -Z floats (12 per joint), 240–559 hold quaternion X, Y, Z, W (16
        /// per joint), and 560–639 hold tracking states (4 per joint). Each region fits exactly 20
        /// joints. The buffer is reused across frames, so bytes not rewritten keep their last
        /// values.
        /// </summary>
        byte[] outBuffer = new byte[640];
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding to IPAddress.Any lets a peer on any local interface send control messages.
            // Bind throws if another process already holds port 6360.
            udpSocket.Bind(ipep);
            // SIO_UDP_CONNRESET off: a client's closed port must not reset the socket
            udpSocket.IOControl(-1744830452, new byte[4], null);

            sensor = GetKinectSensor();
            // Set before the check so it stays visible when no sensor is found; the frame handler
            // overwrites it once frames arrive.
            statusBarText.Text = "Status: Kinect device not ready, or not available";
            if (sensor == null)
            {
                return;
            }

            sensor.SkeletonStream.Enable();

            sensor.SkeletonFrameReady += Reader_FrameArrived;

            try
            {
                // If Start throws an IOException, sensor is cleared so Closing does not try to
                // stop it.
                sensor.Start();
            }
            catch (IOException)
            {
                sensor = null;
            }
        }

        private KinectSensor GetKinectSensor()
        {
            // Returns the first sensor reporting Connected, passing over sensors in any other
            // status; null means none qualified.
            foreach (var sensor in KinectSensor.KinectSensors)
            {
                if (sensor.Status == KinectStatus.Connected)
                {
                    return sensor;
                }
            }
            return null;
        }

        private void MainWindow_Closing(object sender, EventArgs e)
        {
            if (sensor != null)
            {
                sensor.Stop();
            }

            if (udpSocket != null)
            {
                byte[] message = new byte[] { (byte)'`' };
                // '`' is the same byte the peer sends to disconnect. It is sent only if a peer has
                // written to this socket, since remote's port stays 0 until ReceiveFrom replaces
                // it.
                if (((IPEndPoint)remote).Port != 0) { udpSocket.SendTo(message, message.Length, SocketFlags.None, remote); }
                udpSocket.Close();
            }
        }

        private void Reader_FrameArrived(object sender, SkeletonFrameReadyEventArgs e)
        {
            // Available counts all queued bytes, but ReceiveFrom reads one datagram, so any others
            // wait for later frames. ReceiveFrom also overwrites remote, so replies go to whoever
            // sent last.
            int msgLen = udpSocket.Available;
            if (msgLen > 0)
            {
                byte[] buffer = new byte[msgLen];
                udpSocket.ReceiveFrom(buffer, ref remote);

                // Only the first byte matters: 'E' starts sending, '`' stops it, and anything else
                // leaves the state unchanged.
                if (buffer[0] == 'E')
                {
                    connected = true;
                }
                else if (buffer[0] == '`')
                {
                    connected = false;
                }
            }

            Skeleton[] skeletons = null;

            using (SkeletonFrame frame = e.OpenSkeletonFrame())
            {
                // OpenSkeletonFrame can return null; the frame is then skipped, but the control
                // message above has already been handled.
                if (frame == null) { return; }

                skeletons = new Skeleton[frame.SkeletonArrayLength];

                frame.CopySkeletonDataTo(skeletons);
                skeleton = GetActiveSkeleton(skeletons);
                if (skeleton != null)
                {
                    if (connected)
                    {
                        statusBarText.Text = "Status: Body tracking active. VAM connected.";
                    }
                    else
                    {
                        statusBarText.Text = "Status: Body tracking active. VAM NOT connected.";
                    }
                    // Cleared on every frame with a skeleton, even when hidden, so turning the
                    // view off removes the last drawing on the next such frame.
                    canvas.Children.Clear();
                    if (showSkeleton)
                    {
                        canvas.DrawSkeleton(skeleton);
                    }

                    IReadOnlyDictionary<JointType, Joint> joints = skeleton.GetJoints();
                    IReadOnlyDictionary<JointType, BoneOrientation> boneJoints
                        = skeleton.GetBoneOrientations();

                    int off = 0;
                    int rotOff = 240;
                    int trackOff = 560;
                    // Joints are written in the order of skeleton.Joints, and the peer must read
                    // all three regions in that order. boneJoints is indexed with each joint key,
                    // so every joint needs an entry there.
                    foreach (JointType jt in joints.Keys)
                    {
                        byte[] byData;
                        // copy position
                        byData = BitConverter.GetBytes(joints[jt].Position.X);
                        // BitConverter gives the float's bytes in the machine's byte order; they
                        // are copied unchanged into the position region.
                        outBuffer[off++] = byData[0];
                        outBuffer[off++] = byData[1];
                        outBuffer[off++] = byData[2];
                        outBuffer[off++] = byData[3];
                        byData = BitConverter.GetBytes(joints[jt].Position.Y);
                        outBuffer[off++] = byData[0];
                        outBuffer[off++] = byData[1];
                        outBuffer[off++] = byData[2];
                        outBuffer[off++] = byData[3];
                        // invert Z for mirroring
                        byData = BitConverter.GetBytes(-joints[jt].Position.Z);
                        outBuffer[off++] = byData[0];
                        outBuffer[off++] = byData[1];
                        outBuffer[off++] = byData[2];
                        outBuffer[off++] = byData[3];
                        // copy rotation
                        byData = BitConverter.GetBytes(boneJoints[jt].AbsoluteRotation.Quaternion.X);
                        outBuffer[rotOff++] = byData[0];
                        outBuffer[rotOff++] = byData[1];
                        outBuffer[rotOff++] = byData[2];
                        outBuffer[rotOff++] = byData[3];
                        byData = BitConverter.GetBytes(boneJoints[jt].AbsoluteRotation.Quaternion.Y);
                        outBuffer[rotOff++] = byData[0];
                        outBuffer[rotOff++] = byData[1];
                        outBuffer[rotOff++] = byData[2];
                        outBuffer[rotOff++] = byData[3];
                        byData = BitConverter.GetBytes(boneJoints[jt].AbsoluteRotation.Quaternion.Z);
                        outBuffer[rotOff++] = byData[0];
                        outBuffer[rotOff++] = byData[1];
                        outBuffer[rotOff++] = byData[2];
                        outBuffer[rotOff++] = byData[3];
                        byData = BitConverter.GetBytes(boneJoints[jt].AbsoluteRotation.Quaternion.W);
                        outBuffer[rotOff++] = byData[0];
                        outBuffer[rotOff++] = byData[1];
                        outBuffer[rotOff++] = byData[2];
                        outBuffer[rotOff++] = byData[3];
                        // copy state
                        byData = BitConverter.GetBytes((float)joints[jt].TrackingState);
                        outBuffer[trackOff++] = byData[0];
                        outBuffer[trackOff++] = byData[1];
                        outBuffer[trackOff++] = byData[2];
                        outBuffer[trackOff++] = byData[3];
                    }
                }
                else
                {
                    if (connected)
                    {
                        statusBarText.Text = "Status: Body tracking NOT active. VAM connected.";
                    }
                    else
                    {
                        statusBarText.Text = "Status: Body tracking NOT active. VAM NOT connected.";
                    }
                }
                // Sent whenever connected, including frames with no skeleton found. The buffer
                // then still carries the last packed pose, or zeros before the first one.
                if (connected)
                {
                    udpSocket.SendTo(outBuffer, outBuffer.Length, SocketFlags.None, remote);
                }
            }
        }

        private Skeleton GetActiveSkeleton(Skeleton[] skeletons)
        {
            // With no followed ID, the first tracked skeleton in array order is adopted and its ID
            // remembered.
            if (activeID <= 0)
            {
                foreach (var skel in skeletons)
                {
                    if (skel.TrackingState == SkeletonTrackingState.Tracked)
                    {
                        activeID = skel.TrackingId;
                        return skel;
                    }
                }
                return null;
            }
            else
            {
                foreach (var skel in skeletons)
                {
                    if (skel.TrackingState == SkeletonTrackingState.Tracked && skel.TrackingId == activeID)
                    {
                        return skel;
                    }
                }
            }
            // The followed ID was not among tracked skeletons, so it is reset and the search runs
            // again with activeID 0. That pass returns the first tracked skeleton or null, so the
            // recursion goes one level deep.
            activeID = 0;
            return GetActiveSkeleton(skeletons);
        }

        private void ToggleSkeleton(object sender, RoutedEventArgs e)
        {
            // The button caption holds the toggle state: "Show Skeleton" means the skeleton is
            // currently hidden. Showing enlarges the window to 640×480 to reveal the canvas, and
            // hiding shrinks it to 500×68.
            if ((string)Toggle.Content == "Show Skeleton")
            {
                Toggle.Content = "Hide Skeleton";
                Application.Current.MainWindow.Width = 640;
                Application.Current.MainWindow.Height = 480;
                showSkeleton = true;
            }
            else
            {
                Toggle.Content = "Show Skeleton";
                Application.Current.MainWindow.Width = 500;
                Application.Current.MainWindow.Height = 68;
                showSkeleton = false;
            }
        }
    }
}
