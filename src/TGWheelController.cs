/*
 * Drives one landing-gear wheel on a Unity WheelCollider. Setup creates the collider and a
 * matching sphere collider, and sizes the spring, damper and brake torque from the rigidbody mass.
 * StartCustom then applies the stored suspension target and prepares the sounds. Each UpdateCustom
 * call applies brake and steering input, tracks a grounded state that survives short bounces,
 * spins the visual wheels and plays roll sounds. CollisionHandle picks particles and touchdown
 * sounds from the surface tag under the wheel.
 */
using UnityEngine;

public class TGWheelController : MonoBehaviour
{
    public float maxSteerAngle;
    public float steerAngle;
    public float maxBrakeTorque;
    public Transform[] visualWheels;
    public Transform[] steerTransform;
    public float averageWheelsRadius;
    public Vector3 worldPosition;
    public Quaternion worldRotation;
    public float averageMeshesCircunference;
    public Rigidbody myRigidBody;
    public float wheelRotateSpeed;
    public Animator myAnimation;
    public string animationSuspension;
    public WheelCollider myWheelCollider;
    public float suspensionCompression;
    public float finalTargetPosition;
    public float wheelColliderRotationSign = 1f;

    private Quaternion steerStartRotation;

    public TGAircraft aircraft;

    public TGParticlesConfig waterParticles;
    public TGParticlesConfig dirtParticles;
    public TGParticlesConfig touchdownParticles;
    public TGParticlesConfig skidMark;
    public TGParticlesConfig snowMark;
    public TGParticlesConfig snowSpray;
    public TGParticlesConfig wetSpray;

    public TGGeneralSound[] wheelTouchdownSound;
    public TGGeneralSound[] wheelGroundRollSound;

    public bool isGrounded;
    public WheelHit wheelHit;
    private float timeSinceGrounded;

    public Transform[] visualWheelGroup;

    public void StartCustom()
    {
        // Only the first steer transform's rest rotation is kept, and it is used as the base for
        // every steer transform.
        if (null != steerTransform && steerTransform.Length > 0)
            steerStartRotation = steerTransform[0].localRotation;

        myWheelCollider.motorTorque = 0.00001f;
        var spring = myWheelCollider.suspensionSpring;
        // The suspension target stored by Setup is applied only here, because Setup itself leaves
        // it at 0.
        spring.targetPosition = finalTargetPosition;
        myWheelCollider.suspensionSpring = spring;

        // The Animator parameter name comes from the object's name; for example, wheel_main_L
        // becomes suspension_L.
        animationSuspension = gameObject.name.Replace("wheel_main", "suspension");

        //create the sounds
        for (int s = 0; s < wheelTouchdownSound.Length; s++)
        {
            wheelTouchdownSound[s].StartCustom();
        }

        for (int w = 0; w < wheelGroundRollSound.Length; w++)
        {
            wheelGroundRollSound[w].StartCustom();
        }
    }

    public Vector3 averageMeshesPositions
    {
        get
        {
            // This is the mean world position of the visual wheels; with no wheels the result
            // stays Vector3.zero instead of dividing by zero.
            Vector3 data = Vector3.zero;
            if (visualWheels.Length > 0)
            {
                for (int i = 0; i < visualWheels.Length; i++)
                {
                    data += visualWheels[i].position;
                }
                data /= visualWheels.Length;
            }
            return data;
        }
    }

    public float wheelBaseDistance
    {
        get
        {
            // This is the suspension travel left after the target position: distance 0.4 with
            // target 0.5 gives 0.4 − 0.2 = 0.2.
            return myWheelCollider.suspensionDistance - (myWheelCollider.suspensionDistance * myWheelCollider.suspensionSpring.targetPosition);
        }
    }

    public void Setup(Rigidbody rigidBody, float wheelRadius, bool isBrake = false, float targetPosition = 0, float damplerRatio = 1)
    {
        myRigidBody = rigidBody;

        myWheelCollider = gameObject.AddComponent<WheelCollider>();
        myWheelCollider.radius = wheelRadius;
        myWheelCollider.suspensionDistance = 0f;

        var spring = myWheelCollider.suspensionSpring;
        // Stiffness is mass times gravity squared over three: a 1000 kg body with g 9.81 gets
        // about 32,080, and with ratio 1 the damper gets about 3,270.
        spring.spring = (((rigidBody.mass * Physics.gravity.magnitude) * Physics.gravity.magnitude) / 3f);
        spring.damper = spring.spring / Physics.gravity.magnitude / damplerRatio;
        spring.targetPosition = 0f;
        finalTargetPosition = targetPosition;
        myWheelCollider.suspensionSpring = spring;

        averageWheelsRadius = wheelRadius;

        // Brake wheels get mass divided by the fixed step, so 1000 kg at 0.02 s gives 50,000;
        // other wheels get none.
        maxBrakeTorque = isBrake ? rigidBody.mass / Time.fixedDeltaTime : 0;

        var cappedCollider = gameObject.AddComponent<SphereCollider>();
        cappedCollider.radius = wheelRadius;
    }

    public void UpdateCustom(float travelDistance, float deltaTime, float volume)
    {
        // Helicopter wheels are always fully braked; aircraft wheels scale the brake torque by the
        // brake input.
        if (aircraft.isHelicopter)
        {
            myWheelCollider.brakeTorque = maxBrakeTorque;
        }
        else
        {
            myWheelCollider.brakeTorque = maxBrakeTorque * aircraft.inputManager.GetInput(TGControllerSurface.WHEEL_BRAKE);
        }

        if (null != steerTransform)
        {
            if (myWheelCollider.isGrounded)
            {
                steerAngle = aircraft.inputManager.GetInput(TGControllerSurface.RUDDER) * maxSteerAngle;
                // The collider angle is multiplied by wheelColliderRotationSign, so its direction
                // can differ from the visual turn around local forward.
                myWheelCollider.steerAngle = steerAngle * wheelColliderRotationSign;
                for (int s = 0; s < steerTransform.Length; s++)
                {
                    steerTransform[s].localRotation = steerStartRotation * Quaternion.AngleAxis(steerAngle, Vector3.forward);
                }
            }
            else
            {
                // Once airborne, the steering eases back to centre at a rate of four times
                // deltaTime and stops updating within 0.01 degrees.
                if (steerAngle > 0.01f || steerAngle < -0.01f)
                {
                    steerAngle = Mathf.Lerp(steerAngle, 0f, deltaTime * 4f);
                    for (int s = 0; s < steerTransform.Length; s++)
                    {
                        steerTransform[s].localRotation = steerStartRotation * Quaternion.AngleAxis(steerAngle, Vector3.forward);
                    }
                }
            }
        }

        myWheelCollider.GetWorldPose(out worldPosition, out worldRotation);

        if (!myWheelCollider.isGrounded)
        {
            timeSinceGrounded += deltaTime;
        }
        else
        {
            myWheelCollider.GetGroundHit(out wheelHit);
            // CollisionHandle runs before timeSinceGrounded is reset, so it still sees how long
            // the wheel was airborne for the touchdown check.
            CollisionHandle();
            timeSinceGrounded = 0f;
        }
        //If the wheel hasnt touched the surface for 0.5 seconds it's no longer grounded
        isGrounded = timeSinceGrounded < 0.5f;
        if (isGrounded)
        {
            // Compression is the distance between the wheel object and the collider's wheel pose,
            // as a fraction of the suspension travel.
            suspensionCompression = Vector3.Distance(transform.position, worldPosition) / myWheelCollider.suspensionDistance;
            // Degrees turned from distance over circumference, with the sign from the velocity along
            // the aircraft's nose. Example: travel 0.5, circumference 2 gives 90 degrees.
            wheelRotateSpeed = (travelDistance / averageMeshesCircunference) * 360 * Mathf.Sign(Vector3.Dot(myRigidBody.velocity, aircraft.aircraftTransform.forward));
            for (int i = 0; i < visualWheels.Length; i++)
            {
                visualWheels[i].transform.Rotate(Vector3.forward * wheelRotateSpeed);
            }

            PlayWheelRollSounds(true, TGGeneralSound.GroundSoundFlags.Concrete);
            UpdateWheelSounds(deltaTime, volume);
        }
        else
        {
            // A spin above 0.01 degrees per update eases towards zero, five times faster while
            // brake torque is applied.
            if (wheelRotateSpeed > 0.01f)
            {
                wheelRotateSpeed = Mathf.Lerp(wheelRotateSpeed, 0f, deltaTime * (myWheelCollider.brakeTorque > 0f ? 5f : 1f));
                for (int i = 0; i < visualWheels.Length; i++)
                {
                    visualWheels[i].transform.Rotate(Vector3.forward * wheelRotateSpeed);
                }
            }

            // Leaving the ground stops every roll sound that is playing.
            PlayWheelRollSounds(false, TGGeneralSound.GroundSoundFlags.Concrete);
        }
        
        // The Animator receives the extension, 1 minus compression, under the parameter name built
        // in StartCustom.
        if (myAnimation != null)
            myAnimation.SetFloat(animationSuspension, 1 - suspensionCompression);
    }

    private void CollisionHandle() //Wheel
    {
        // Effects fire only above a speed of 1 and on colliders in the TG_GROUND layer; the
        // surface tag then picks the effect.
        if (aircraft.instrumentsManager.aircraftVelocityMagnitude > 1f &&
            wheelHit.collider.gameObject.layer == LayerMask.NameToLayer("TG_GROUND"))
        {
            if (wheelHit.collider.gameObject.CompareTag("Asphalt") || wheelHit.collider.gameObject.CompareTag("Concrete"))
            {
                // Touchdown dust and sounds need more than 3 seconds airborne before this contact,
                // and they never play for helicopters.
                if (timeSinceGrounded > 3f && !aircraft.isHelicopter)
                {
                    for (int i = 0; i < visualWheelGroup.Length; i++)
                    {
                        touchdownParticles.Play(visualWheelGroup[i].position, false);
                    }

                    for (int s = 0; s < wheelTouchdownSound.Length; s++)
                    {
                        wheelTouchdownSound[s].PlaySounds(aircraft.soundsManager.aircraftSoundVolume);
                    }
                }
            }

            else if (wheelHit.collider.gameObject.CompareTag("Turf_Grass") ||
                wheelHit.collider.gameObject.CompareTag("Dirt_Brown") ||
                wheelHit.collider.gameObject.CompareTag("Gravel_Grey") ||
                wheelHit.collider.gameObject.CompareTag("Dry_Lakebed"))
            {
                for (int i = 0; i < visualWheelGroup.Length; i++)
                {
                    dirtParticles.Play(visualWheelGroup[i].position, false);
                }
            }

            else if (wheelHit.collider.gameObject.CompareTag("Water_Runways"))
            {
                for (int i = 0; i < visualWheelGroup.Length; i++)
                {
                    waterParticles.Play(visualWheelGroup[i].position, false);
                }
            }

            else if (wheelHit.collider.gameObject.CompareTag("Snow_Ice"))
            {
                for (int i = 0; i < visualWheelGroup.Length; i++)
                {
                    snowSpray.Play(visualWheelGroup[i].position, false);
                }
            }

            // The water check runs for every qualifying ground contact, whichever tag matched.
            aircraft.TestWaterCollision(wheelHit.collider.GetComponent<MeshRenderer>(), Vector3.zero);
        }
    }

    private void PlayWheelRollSounds(bool play, TGGeneralSound.GroundSoundFlags surface)
    {
        if (play)
        {
            // Only roll sounds whose flags include the given surface start; UpdateCustom always
            // passes Concrete.
            for (int s = 0; s < wheelGroundRollSound.Length; s++)
                if (wheelGroundRollSound[s].groundSoundFlags.HasFlag(surface))
                    wheelGroundRollSound[s].PlaySounds(aircraft.soundsManager.aircraftSoundVolume);
        }
        else
        {
            for (int s = 0; s < wheelGroundRollSound.Length; s++)
                if (wheelGroundRollSound[s].audioSource.isPlaying) 
                    wheelGroundRollSound[s].audioSource.Stop();
        }
    }

    private void UpdateWheelSounds(float deltaTime, float volume)
    {
        for (int s = 0; s < wheelGroundRollSound.Length; s++)
        {
            // Passes the frame's time step and volume to each roll sound.
            wheelGroundRollSound[s].UpdateCustom(deltaTime, volume);
        }
    }
}
