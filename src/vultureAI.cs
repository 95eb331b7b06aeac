/*
 * Steers a winged rigidbody toward a movable target transform T, under either a state-machine AI
 * or player input. Each frame, Update toggles control on the mindControl button, and ApplyPhysics
 * measures height, the ground point, and the distance and direction to T. AIThink or GetInputs
 * then reposition T and set the go, turn and fly flags, which Move and Animate turn into forces,
 * rotation and wing blend values. The AI moves between sleeping, eating, searching for food or a
 * resting place, and sitting. A draining food level and time-of-day flags on nap drive these
 * states, and selectedSmell and selectedPos hold the current goal across frames.
 */
using UnityEngine;

public class vultureAI : MonoBehaviour
{
    public bool controlAble;
    public bool tamed;
    public bool AION;
    public bool alive;
    public bool wounded;
    public float FwingsOpen;
    public float FwingsDown;
    public float FdefWalkSpeed;
    public float FturnSpeed;
    public float FflapM;
    public float minDist;
    public Rigidbody RB;
    public Transform T;
    public Transform Body;
    /// <summary>
    /// Cached from Time.deltaTime each Update; it scales forces, food changes and wing easing.
    /// </summary>
    public float dt;
    public GameObject Cam;

    public bool grounded;
    public Vector3 dir;
    public Vector3 projectedDir;
    public float Angle;
    public float minRotDist;
    public bool go;
    public bool turn;
    public bool fly;
    public float flapSpeed;
    public sens groundedsens;
    public Animator anim;
    public bool wingWasDown;
    public bool wingWasUp;
    public float maxSpeed;
    public float speed;
    public Vector3 dirplus;
    public float dirplusM;
    public float distance;
    public float minSpeed;
    public float flyDist;
    public float flyHeight;
    public Transform CustomT;
    public float height;
    public float planeDist;
    public LayerMask LM;
    public soundplayscript Splay;

    //state variables
    public bool stateSleep;
    public bool stateSearchFood;
    public bool stateSearchPlace;
    public bool stateSit;
    public bool stateEat;
    public napszakvaltakozas nap;
    //needs used by ai
    public float maxFood;
    public float foodlimitM;
    public float food;
    public float foodDrain;
    public float foodGain;
    public float scanDistance;
    public LayerMask scanLayer;
    public float camZoom;
    // Start is called before the first frame update
    void Start()
    {
        // A fresh scene object; every steering decision moves it, and ApplyPhysics reads it.
        T = new GameObject().transform;
        T.gameObject.name="Vulture Target";
        T.position = transform.position;
        CustomT = GameObject.Find("CustomSpace").transform;
        nap = mainscript.M.napszak;
    }

    // Update is called once per frame

    void Update()
    {
        // Cam is active while the player steers and inactive under the AI.
        if (Input.GetButtonDown("mindControl") && controlAble)
        {
            AION = !AION;
            Cam.SetActive(!AION);
        }
        dt = Time.deltaTime;
        // Runs before T is updated, so Move this frame steers toward where T was left last frame.
        ApplyPhysics();
        if (alive)
        {
            GetSenses();
            if (AION)
            {
                AIThink();
            }
            else
            {
                GetInputs();
            }
        }
        else
        {
            go = turn = fly = false;
        }
        
        // Move and Animate still run when dead, with no push, turn or flap, so existing momentum,
        // clamping and wing easing continue.
        Move();
        Animate();

    }

    public void GetInputs()
    {
        dirplus = Vector3.zero;
        T.position = transform.position;
        go = false;
        turn = false;
        fly = false;
        if (Input.GetButtonDown("Burp"))
        {
            Splay.PlaySound(Splay.clipsReggel);
        }

        if (Input.GetButton("forward"))
        {
            T.position += transform.forward;
            go = true;
        }
        // Backward, left and right only set turn, rotating the body toward the offset without
        // pushing it; forward and jump set go, and jump also sets fly.
        if (Input.GetButton("backward"))
        {
            T.position += -transform.forward;
            turn = true;
        }
        if (Input.GetButton("left"))
        {
            T.position += -transform.right;
            turn = true;
        }
        if (Input.GetButton("right"))
        {
            T.position += transform.right;
            turn = true;
        }
        if (Input.GetButton("jump"))
        {

            T.position += transform.up;
            go = true;
            fly = true;
        }
        CameraMove();
    }

    /// <summary>
    /// Sleeping and eating return early, so food neither drains nor triggers a search while they
    /// last. Example: maxFood 100 and foodlimitM 0.3 start a search once food drops below 30. It
    /// searches for a place if nap.este or nap.esteledik is set, and for food otherwise.
    /// </summary>
    public void AIThink()
    {
        if (stateSleep)
        {
            AISleep();
            return;
        }
        if (stateEat)
        {
            AIEat();
            stateSearchFood = false;
            if (food < maxFood)
            {
                // Food rises by foodGain per second until it reaches maxFood, then is clamped, and
                // the state switches to finding a place.
                food += foodGain * dt;
            }
            else
            {
                food = maxFood;
                stateEat = false;
                stateSearchPlace = true;
            }
            return;
        }
        food -= foodDrain * dt;
        if (maxFood * foodlimitM > food)
        {
            if (nap.este || nap.esteledik)
            {
                stateSearchPlace = true;
                stateSearchFood = false;
            }
            else
            {
                stateSearchPlace = false;
                stateSearchFood = true;
            }
        }
        if (stateSearchPlace)
        {
            AISearchPlace();
        }
        else if (stateSearchFood)
        {
            AISearchFood();
        }
        else
        {
            AISit();
        }
    }

    /// <summary>
    /// A selectedPos of Vector3.zero means no place has been chosen. The first call defaults to the
    /// ground point below, and AIScan may replace it with a nearer scanned point. On arrival while
    /// grounded the choice is cleared, and sleep follows if nap.este is set.
    /// </summary>
    public void AISearchPlace()
    {
        if (selectedPos == Vector3.zero)
        {
            selectedPos = down;
            AIScan(false);
        }
        if (AIGoTo(selectedPos) && grounded)
        {
            stateSearchPlace = false;
            selectedPos = Vector3.zero;
            stateSleep = nap.este;
        }
    }

    public void AISearchFood()
    {
        if (selectedSmell == null)
        {
            AIScan(true);
        }
        // With no smell found, it aims twice flyDist ahead, so it keeps moving and rescans every
        // frame.
        if (selectedSmell == null)
        {
            AIGoTo(transform.position + transform.forward * flyDist * 2f);
        }
        else if (AIGoTo(selectedSmell.transform.position))
        {
            stateEat = true;
        }
    }

    public void AIEat()
    {
        AIStay();
        // Eating lasts while selectedSmell exists; a destroyed or cleared source ends it.
        stateEat = selectedSmell != null;
    }

    public void AISleep()
    {
        AIStay();
        // Sleep ends once nap.nappal or nap.reggeledik is set.
        stateSleep = !(nap.nappal || nap.reggeledik);
    }

    public void AISit()
    {
        AIStay();
        stateSit = true;
        stateSleep = nap.este;
    }

    // Flies at flyHeight above a target farther than flyDist, lands on it inside, and tells when it is within minDist.
    bool AIGoTo(Vector3 p)
    {
        // Example: with flyDist 10 and flyHeight 5, a target 20 across puts T 5 above it, while at
        // 8 across T is the target itself.
        T.position = p + (Vector3.ProjectOnPlane(p - transform.position, Vector3.up).magnitude > flyDist ? Vector3.up * flyHeight : Vector3.zero);
        go = turn = (p - transform.position).magnitude > minDist;
        stateSit = false;
        // Flaps only while moving and either airborne or aiming higher than the body.
        fly = go && (!grounded || T.position.y > transform.position.y);
        return !go;
    }

    void AIStay()
    {
        T.position = transform.position;
        go = turn = fly = false;
    }

    /// <summary>
    /// Searches colliders within scanDistance of the ground point. For food it keeps the nearest
    /// collider carrying smellsourcescript; for a place it casts down from 100 units above each
    /// collider and keeps the nearest hit point. With no candidate, the caller's selection stays as
    /// it was.
    /// </summary>
    public void AIScan(bool forFood)
    {
        float smallest = float.MaxValue;
        Collider[] HitColliders = Physics.OverlapSphere(down, scanDistance, scanLayer);
        if (forFood)
        {
            foreach (var item in HitColliders)
            {
                float d = Vector3.Distance(transform.position, item.transform.position);
                if (item.GetComponent<smellsourcescript>() != null && d<smallest)
                {
                    smallest = d;
                    selectedSmell = item.GetComponent<smellsourcescript>();
                }
            }

        }
        else
        {
            foreach (var item in HitColliders)
            {
                RaycastHit hit;
                Physics.Raycast(item.transform.position + Vector3.up * 100, Vector3.down, out hit);
                float d = Vector3.Distance(transform.position, hit.point);
                if (d < smallest)
                {
                    smallest = d;
                    selectedPos = hit.point;
                }
            }
        }
    }
    public void GetSenses()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, LM))
        {
            height = (transform.position - hit.point).magnitude;
        }
        else
        {
            height = Vector3.Project(transform.position - CustomT.position,Vector3.up).magnitude;
        }
    }
    private Vector3 down;
    public smellsourcescript selectedSmell;
    public Vector3 selectedPos;
    /// <summary>
    /// Casts down on LM to get the height and ground point. With no hit, height is the vertical
    /// offset from CustomT, and down falls back to the body's position.
    /// </summary>
    public void ApplyPhysics()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, LM))
        {
            height = (transform.position - hit.point).magnitude;
            down = hit.point;
        }
        else
        {
            height = Vector3.Project(transform.position - CustomT.position, Vector3.up).magnitude;
            down = transform.position;
        }
        distance = (T.position - transform.position).magnitude;
        speed = RB.velocity.magnitude;
        grounded = groundedsens.sensed;
        dir = (T.position - transform.position).normalized;
        projectedDir = Vector3.ProjectOnPlane(dir, Vector3.up);
        planeDist = Vector3.ProjectOnPlane(T.position - transform.position, Vector3.up).magnitude;
    }

    public void Move()
    {
        if (turn)
        {
            // Skips turning when the target is nearly straight above or below, where the flat
            // direction is too short to face.
            if (projectedDir.magnitude > minRotDist)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(projectedDir), FturnSpeed * dt);
            }
        }
        if (go)
        {
            if (grounded)
            {
                // On the ground, a target close to level is walked to along the flat direction,
                // but only once facing within Angle of it; a steep target, or one straight above or
                // below, takes the full 3D direction.
                if (projectedDir != Vector3.zero && Vector3.Angle(projectedDir, dir) < Angle)
                {
                    
                    if ( Vector3.Angle(transform.forward,projectedDir) < Angle)
                    {
                        RB.AddForce(dt * FdefWalkSpeed * (projectedDir + dirplus));
                    }
                    
                }
                else
                {
                    RB.AddForce(dt * FdefWalkSpeed * (dir + dirplus));
                }

            }
            else
            {
                RB.AddForce(dt * FdefWalkSpeed * (dir + dirplus));
            }
        }

        // Applied every frame, moving or not, so speed never exceeds maxSpeed.
        RB.velocity = Vector3.ClampMagnitude(RB.velocity, maxSpeed);
    }

    public void Animate()
    {
       
        // The per-frame easing fraction: flapSpeed 5 and dt 0.02 give 0.1, closing a tenth of the
        // gap each frame.
        float s = flapSpeed * dt;
        if (grounded)
        {
            FwingsOpen = Mathf.Lerp(FwingsOpen, 0, s);
            FwingsDown = Mathf.Lerp(FwingsDown, 0, s);
        }
        else
        {
            FwingsOpen = Mathf.Lerp(FwingsOpen, 1, s);
            if (fly)
            {
                // Once the wings are mostly open, FwingsDown eases toward 1 until past 0.99, then
                // toward 0 until under 0.01, forming a flap cycle. At s 0.1 each half takes about
                // 44 frames.
                if (FwingsOpen > 0.8f)
                {
                    if (wingWasDown)
                    {
                        FwingsDown = Mathf.Lerp(FwingsDown, 0, s);
                        if (FwingsDown < 0.01f)
                        {
                            wingWasDown = false;
                        }
                    }
                    else
                    {
                        FwingsDown = Mathf.Lerp(FwingsDown, 1, s);
                        if (FwingsDown > 0.99f)
                        {
                            wingWasDown = true;
                        }
                    }
                }
                else
                {
                    FwingsDown = Mathf.Lerp(FwingsDown, 0, s);
                }
            }
            else
            {
                FwingsDown = Mathf.Lerp(FwingsDown, 0, s);
            }
        }
        anim.SetFloat("WingOpen", FwingsOpen);
        anim.SetFloat("WingDown", FwingsDown);
    }

    /// <summary>
    /// Orbits Cam around the body: mouse Y pitches it about the camera's right axis, and mouse X
    /// yaws it about the body's up axis. Scrolling changes the distance by five units per axis
    /// unit, clamped to 0.5..10, and the camera is then placed at that distance along its current
    /// direction.
    /// </summary>
    public void CameraMove()
    {
        Cam.transform.RotateAround(transform.position, Cam.transform.right, -Input.GetAxis("Mouse Y") * mainscript.M.Settings.FMouseSensXY);
        Cam.transform.RotateAround(transform.position, transform.up, Input.GetAxis("Mouse X") * mainscript.M.Settings.FMouseSensXY);
        camZoom = Mathf.Clamp(camZoom + -Input.GetAxis("Mouse ScrollWheel")*5, 0.5f,10);
        Cam.transform.position = transform.position + (Cam.transform.position - transform.position).normalized * camZoom;
    }
}
