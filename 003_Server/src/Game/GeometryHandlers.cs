namespace Server.Game
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Sockets;
    using Microsoft.Kinect;
    using Microsoft.Xna.Framework;
    using ShooterKinect;
    using ShooterKinect.Kinect;
    using SharedCode;

    public class GeometryHandlers
    {
        static public float KinectRotationX = 0;
        static public float KinectRotationY = 0;
        static public float KinectRotationZ = 0;
        static public float scale = 1;

        //-----------------------------------------------------------------
        // Name: CheckPlayerShooted
        // Desc: Logical function to determine if the shooter shoots the target
        // Para: shooterSkeleton = The shooter skeleton object
        //       targetSkeleton  = The target skeleton object
        //-----------------------------------------------------------------

        static public bool CheckPlayerShooted(Skeleton shooterSkeleton, Skeleton targetSkeleton)
        {
            if (shooterSkeleton == null || targetSkeleton == null)
                return false;

            List<Vector3> v3TargetSkeList = ConvertSkeletonToVector3List(targetSkeleton);

            // The target is approximated by an axis-aligned box around all its joints, so shots
            // passing near the limbs can also count as hits.
            BoundingBox boundingboxTarget = BoundingBox.CreateFromPoints(v3TargetSkeList);

            Vector3 unitvec_shooterGunOri = shooterGunOriUnitVector(shooterSkeleton);

           
            // The ray starts at the left shoulder but points along the left forearm direction.
            Vector3 shooterGunStart = fromJointToVector3(shooterSkeleton.Joints[JointType.ShoulderLeft]);
            // the ray create from the shooter gun;
            Ray rayGun = new Ray(shooterGunStart, unitvec_shooterGunOri);
            // Any intersection counts as a hit, including targets behind the ray origin only when
            // the box contains the origin; distance is not limited.
            float? intersectionDistance = rayGun.Intersects(boundingboxTarget);
            Logger.Log(LogType.State, "ShootingCode Hit Value:", intersectionDistance.ToString());

            if (intersectionDistance == null)
                return false;
            else
                return true;

        }

        // Convert the skeleton joints to a discrete points: x, y and z coordinates.
        private static List<Vector3> ConvertSkeletonToVector3List(Skeleton playerSkel)
        {
            List<Vector3> v3SkeList = new List<Vector3>();
            foreach (Joint joi in playerSkel.Joints)
            {
               v3SkeList.Add(fromJointToVector3(joi));
            
            }
            return v3SkeList;
        }
        private static Vector3 shooterGunOriUnitVector(Skeleton shooterSkeleton)
        {
            // the points of elbowLeft and wristLeft to make up the gun direction vector
            Vector3 elbowLeftV3 = fromJointToVector3( shooterSkeleton.Joints[JointType.ElbowLeft]);
            Vector3 wristLeftV3 = fromJointToVector3( shooterSkeleton.Joints[JointType.WristLeft]);

            // the forward vector for the shooter's gun line basiccaly this is a guess
            Vector3 shooterGunUnitVector = wristLeftV3 - elbowLeftV3;
            // If elbow and wrist coincide the vector is zero and normalizing gives NaN components,
            // so no hit is detected.
            shooterGunUnitVector.Normalize();
            
            return shooterGunUnitVector;

        }

        // Convert Kinect joints to x, y, z positions.
        private static Vector3 fromJointToVector3(Joint joint)
        {
            return new Vector3(joint.Position.X, joint.Position.Y, joint.Position.Z);
        }

        //------------------------------------------------------------------------
        // Logical functions for collision detection between two moveable objects
        //------------------------------------------------------------------------

        static public bool CheckPlayerMovableObjectCollision(Vector3 playerPosition, Vector3 objectPosition)
        {
            // Y is zeroed on both copies so only horizontal distance counts; the caller's vectors
            // are passed by value and not changed.
            playerPosition.Y = objectPosition.Y = 0;
            float distance = (playerPosition - objectPosition).Length();
            if (distance < ComCode.COLLISION_DISTANCE_IN_METERS)
            {
                return true;
            }
            return false;
        }
               
        static public Vector3 RotateVector3(Vector3 vec, float rotationX, float rotationY, float rotationZ)
        {
            // Rotations apply in X, then Y, then Z order under XNA row-vector convention; changing
            // the order changes the result.
            Matrix rotationMatrix = Matrix.CreateRotationX(rotationX) * Matrix.CreateRotationY(rotationY) * Matrix.CreateRotationZ(rotationZ);
            return Vector3.Transform(vec, rotationMatrix);
        }

        // Rotate some Vector3 point according to kinect's orientation
        static public Vector3 RotateWithKinect(Vector3 point)
        {
            // Orientation is read from the sensor setup on every call, so changes take effect at
            // once.
            KinectRotationX = SensorsHandler.CurrentInstance.CurrentSetup.KinectOrientation.X;
            KinectRotationY = SensorsHandler.CurrentInstance.CurrentSetup.KinectOrientation.Y;
            KinectRotationZ = SensorsHandler.CurrentInstance.CurrentSetup.KinectOrientation.Z;
            Vector3 position_rotated = RotateVector3(point, KinectRotationX, KinectRotationY, KinectRotationZ);

            // Y and Z are swapped so that the depth axis becomes the second component of the
            // returned vector.
            return new Vector3(position_rotated.X * scale,
                               position_rotated.Z * scale,
                               position_rotated.Y * scale);
        }
    }
}
