/// <summary>
/// Drives one gem on a grid board whose cells are 3 world units apart: it spins the gem, lets the
/// player drag it one cell to swap with a neighbour, makes it fall into an empty cell below, and
/// gives it a special look for certain tags. It shares state with CreateGems through static fields:
/// GemsArray holds the objects, NumsArray the codes, initialx/initialz the drag origin, and
/// dragx/dragy signal a swap to the other gem. OnMouseDown must come before OnMouseDrag and
/// OnMouseUp, because it records the origin and sets dragged. OnMouseUp checks the swap against a
/// copy of NumsArray and keeps it only if that forms a line of three. Update handles falling, the
/// swap signal and tag-driven appearance on every frame.
/// </summary>
[System.Serializable]
public class GemController : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Template objects indexed by gem code; the code reads mesh, colour and materials from them
    /// (10 for Overkill, 11 for MorphGem, 12 for QuadBomb, 13 for Multicolor, 14 for Brick, and any
    /// code through tempColor).
    /// </summary>
    public UnityEngine.GameObject[] g0;

    /// <summary>
    /// Set true on each release and reset to false only when a swap is rejected.
    /// </summary>
    public bool test;
    /// <summary>
    /// Code of this gem, written into NumsArray when it lands after a fall and when a swap is
    /// committed.
    /// </summary>
    public int mynum;
    /// <summary>
    /// Grid column and row of this gem, found by dividing its world x and z by the 3-unit cell
    /// size.
    /// </summary>
    public int myx;
    public int myy;
    /// <summary>
    /// Tag whose one-time setup in Update has already run, so mesh and scale changes are not
    /// repeated every frame.
    /// </summary>
    private string assignedTag;
    private bool clickable;
    /// <summary>
    /// True from an accepted OnMouseDown until the following OnMouseUp.
    /// </summary>
    private bool dragged;
    private bool drop;
    /// <summary>
    /// Seconds between colour changes of a MorphGem.
    /// </summary>
    private float gemRate = 2f;
    private float mytime;
    private float nextGem;
    private int rand;
    /// <summary>
    /// Multiplier on the rotation rates: 0.5 when idle, 2 while hovered, 0 while held.
    /// </summary>
    private float rotspeed;
    private float rotx;
    private float roty;
    private float rotz;
    private int tempColor;
    private int[,] TempNumsArray;
    private CreateGems createGems;
    /// <summary>
    /// Starting z of the current fall; 50 marks that no fall is in progress.
    /// </summary>
    private int zfixed;
    public bool debbug;
    /// <summary>
    /// Upper bound of the special-tag roll in Start; each of rolls 1, 2 and 3 has a 1 in 30 chance.
    /// </summary>
    private int randomizedPower = 30;
    public bool debug;

    public virtual void Start()
    {
        this.assignedTag = string.Empty;
        // The CreateGems instance is found through the MainCamera tag and is used for GemsCopy,
        // the templates for MorphGem colours and particles.
        this.createGems = (CreateGems)UnityEngine.GameObject.FindGameObjectWithTag("MainCamera").GetComponent("CreateGems");
        int roll = UnityEngine.Random.Range(0, this.randomizedPower);
        this.rotx = UnityEngine.Random.Range(-50, 50);
        this.roty = UnityEngine.Random.Range(-50, 50);
        this.rotz = UnityEngine.Random.Range(-50, 50);
        this.rotspeed = 0.5f;
        // The position is cast to int before dividing, so x = 9.7 gives 9 / 3 = column 3.
        this.myx = (int)this.transform.position.x / 3;
        this.myy = (int)this.transform.position.z / 3;
        this.zfixed = 50;
        this.drop = false;
        this.dragged = false;
        this.clickable = true;
        // Rolls 0 and 4 to 29 leave the tag unchanged; Update applies the looks for the new tag on
        // its next frame.
        if (roll == 1)
            this.gameObject.tag = "Multicolor";
        else if (roll == 2)
            this.gameObject.tag = "MorphGem";
        else if (roll == 3)
            this.gameObject.tag = "Overkill";
    }

    public virtual void OnMouseEnter()
    {
        // Hovering picks new random axes and speeds up the spin.
        this.rotx = UnityEngine.Random.Range(-50, 50);
        this.roty = UnityEngine.Random.Range(-50, 50);
        this.rotz = UnityEngine.Random.Range(-50, 50);
        this.rotspeed = 2f;
    }

    public virtual void OnMouseExit()
    {
        this.rotspeed = 0.5f;
    }

    public virtual void OnMouseDown()
    {
        // A drag starts only when the board reports resting and this gem is not in the middle of
        // its own OnMouseUp.
        if (CreateGems.resting && this.clickable)
        {
            this.rotspeed = 0;
            // The origin goes into static fields, so only one gem can be held at a time.
            CreateGems.initialx = (int)this.transform.position.x;
            CreateGems.initialz = (int)this.transform.position.z;
            this.dragged = true;
        }
    }

    /// <summary>
    /// Transform.position returns a copy, so the vector is changed and then written back.
    /// </summary>
    private static void SetPositionX(UnityEngine.Transform target, float x)
    {
        UnityEngine.Vector3 position = target.position;
        position.x = x;
        target.position = position;
    }

    private static void SetPositionZ(UnityEngine.Transform target, float z)
    {
        UnityEngine.Vector3 position = target.position;
        position.z = z;
        target.position = position;
    }

    public virtual void OnMouseDrag()
    {
        UnityEngine.GameObject upGem = null;
        UnityEngine.GameObject downGem = null;
        UnityEngine.GameObject rightGem = null;
        UnityEngine.GameObject leftGem = null;
        if (this.dragged && this.gameObject.tag != "Brick")
        {
            // Follows the mouse in world space; only the x and z of the result are used.
            UnityEngine.Vector3 point = UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, 0f));
            SetPositionX(this.transform, point.x);
            SetPositionZ(this.transform, point.z);

            // Locks the gem to the axis with the larger offset, so it moves only horizontally or
            // only vertically.
            if (UnityEngine.Mathf.Abs(point.x - CreateGems.initialx) > UnityEngine.Mathf.Abs(point.z - CreateGems.initialz))
                SetPositionZ(this.transform, CreateGems.initialz);
            else
                SetPositionX(this.transform, CreateGems.initialx);

            // A Brick neighbour blocks any movement toward it; the same check follows for the
            // other three sides.
            if (this.myx + 1 < CreateGems.gemColumns && CreateGems.GemsArray[this.myx + 1, this.myy].tag == "Brick")
                if (this.transform.position.x > CreateGems.initialx)
                    SetPositionX(this.transform, CreateGems.initialx);

            if (this.myx - 1 >= 0 && CreateGems.GemsArray[this.myx - 1, this.myy].tag == "Brick")
                if (this.transform.position.x < CreateGems.initialx)
                    SetPositionX(this.transform, CreateGems.initialx);

            if (this.myy + 1 < CreateGems.gemFiles && CreateGems.GemsArray[this.myx, this.myy + 1].tag == "Brick")
                if (this.transform.position.z > CreateGems.initialz)
                    SetPositionZ(this.transform, CreateGems.initialz);

            if (this.myy - 1 >= 0 && CreateGems.GemsArray[this.myx, this.myy - 1].tag == "Brick")
                if (this.transform.position.z < CreateGems.initialz)
                    SetPositionZ(this.transform, CreateGems.initialz);

            // Limits the offset to one cell (3 units) from the origin and keeps the gem within 0
            // to 27 on both axes.
            if (this.transform.position.x > CreateGems.initialx + 3)
                SetPositionX(this.transform, CreateGems.initialx + 3);
            if (this.transform.position.x < CreateGems.initialx - 3)
                SetPositionX(this.transform, CreateGems.initialx - 3);
            if (this.transform.position.x > 27)
                SetPositionX(this.transform, 27);
            if (this.transform.position.x < 0)
                SetPositionX(this.transform, 0);
            if (this.transform.position.z > CreateGems.initialz + 3)
                SetPositionZ(this.transform, CreateGems.initialz + 3);
            if (this.transform.position.z < CreateGems.initialz - 3)
                SetPositionZ(this.transform, CreateGems.initialz - 3);
            if (this.transform.position.z > 27)
                SetPositionZ(this.transform, 27);
            if (this.transform.position.z < 0)
                SetPositionZ(this.transform, 0);

            this.rotspeed = 0;
            // Puts every neighbour back on its home cell each frame before moving the one in the
            // drag direction.
            if (this.myy < CreateGems.gemFiles - 1)
            {
                upGem = CreateGems.GemsArray[this.myx, this.myy + 1];
                SetPositionZ(upGem.transform, CreateGems.initialz + 3);
            }

            if (this.myy > 0)
            {
                downGem = CreateGems.GemsArray[this.myx, this.myy - 1];
                SetPositionZ(downGem.transform, CreateGems.initialz - 3);
            }

            if (this.myx < CreateGems.gemColumns - 1)
            {
                rightGem = CreateGems.GemsArray[this.myx + 1, this.myy];
                SetPositionX(rightGem.transform, CreateGems.initialx + 3);
            }

            if (this.myx > 0)
            {
                leftGem = CreateGems.GemsArray[this.myx - 1, this.myy];
                SetPositionX(leftGem.transform, CreateGems.initialx - 3);
            }

            // Moves the neighbour toward the origin by the same distance as the held gem, so the
            // two meet halfway: with initialz 12 and the gem at 13.5, the upper gem goes from 15
            // to 13.5.
            if (this.transform.position.z > CreateGems.initialz)
                SetPositionZ(upGem.transform, CreateGems.initialz + 3 - (this.transform.position.z - CreateGems.initialz));
            if (this.transform.position.z < CreateGems.initialz)
                SetPositionZ(downGem.transform, CreateGems.initialz - 3 + (CreateGems.initialz - this.transform.position.z));
            if (this.transform.position.x > CreateGems.initialx)
                SetPositionX(rightGem.transform, CreateGems.initialx + 3 - (this.transform.position.x - CreateGems.initialx));
            if (this.transform.position.x < CreateGems.initialx)
                SetPositionX(leftGem.transform, CreateGems.initialx - 3 + (CreateGems.initialx - this.transform.position.x));
        }
    }

    /// <summary>
    /// Unity runs this as a coroutine because it returns IEnumerator, which lets the swap pause for
    /// 0.2 seconds.
    /// </summary>
    public virtual System.Collections.IEnumerator OnMouseUp()
    {
        this.test = true;
        if (!this.dragged)
            yield break;

        this.dragged = false;
        // Blocks a new drag of this gem until the swap has finished.
        this.clickable = false;
        // Puts all four neighbours back on their home cells before the result is decided.
        if (this.myy < CreateGems.gemFiles - 1)
            SetPositionZ(CreateGems.GemsArray[this.myx, this.myy + 1].transform, CreateGems.initialz + 3);
        if (this.myy > 0)
            SetPositionZ(CreateGems.GemsArray[this.myx, this.myy - 1].transform, CreateGems.initialz - 3);
        if (this.myx < CreateGems.gemColumns - 1)
            SetPositionX(CreateGems.GemsArray[this.myx + 1, this.myy].transform, CreateGems.initialx + 3);
        if (this.myx > 0)
            SetPositionX(CreateGems.GemsArray[this.myx - 1, this.myy].transform, CreateGems.initialx - 3);

        // A release within 2 units of the origin on both axes counts as no move, and the gem snaps
        // back.
        if (this.transform.position.z <= CreateGems.initialz + 2 && this.transform.position.z >= CreateGems.initialz - 2 && this.transform.position.x <= CreateGems.initialx + 2 && this.transform.position.x >= CreateGems.initialx - 2)
        {
            SetPositionX(this.transform, CreateGems.initialx);
            SetPositionZ(this.transform, CreateGems.initialz);
        }
        else
        {
            int checkX = this.myx;
            int checkZ = this.myy;
            bool resolvable = false;
            // Works on a copy so a rejected swap never changes NumsArray.
            this.TempNumsArray = new int[CreateGems.gemColumns, CreateGems.gemFiles];
            for (int i = 0; i < CreateGems.gemColumns; i++)
            {
                for (int j = 0; j < CreateGems.gemFiles; j++)
                    this.TempNumsArray[i, j] = CreateGems.NumsArray[i, j];
            }

            // More than 2 units past the origin picks the neighbour cell on that side; the drag
            // lock usually leaves only one axis changed.
            if (this.transform.position.x > CreateGems.initialx + 2)
                checkX = this.myx + 1;
            if (this.transform.position.x < CreateGems.initialx - 2)
                checkX = this.myx - 1;
            if (this.transform.position.z > CreateGems.initialz + 2)
                checkZ = this.myy + 1;
            if (this.transform.position.z < CreateGems.initialz - 2)
                checkZ = this.myy - 1;
            this.TempNumsArray[checkX, checkZ] = CreateGems.NumsArray[this.myx, this.myy];
            this.TempNumsArray[this.myx, this.myy] = CreateGems.NumsArray[checkX, checkZ];

            int[,] t = this.TempNumsArray;
            // Scans every horizontal run of three cells. Codes 0 to 9 must match; 13 matches
            // anything in any of the three places; 14 never counts. For example 4, 13, 4 passes
            // the second test and 4, 4, 13 passes the third.
            for (int i = 0; i < CreateGems.gemColumns - 2; i++)
            {
                for (int j = 0; j < CreateGems.gemFiles; j++)
                {
                    if (t[i, j] >= 0 && t[i, j] <= 9 || t[i, j] == 13)
                        if (t[i, j] == t[i + 1, j] || t[i, j] == 13)
                            if (t[i + 1, j] == t[i + 2, j] || t[i + 1, j] == 13 || t[i + 2, j] == 13)
                                if (t[i, j] != 14 && t[i + 1, j] != 14)
                                    resolvable = true;
                    if (t[i + 1, j] == 13)
                        if (t[i, j] == t[i + 2, j] || t[i + 2, j] == 13)
                            if (t[i, j] != 14 && t[i + 2, j] != 14)
                                resolvable = true;
                    if (t[i + 2, j] == 13 && t[i, j] == t[i + 1, j] && t[i, j] != 14 && t[i + 1, j] != 14)
                        resolvable = true;
                }
            }

            // The same three tests, run on vertical runs.
            for (int i = 0; i < CreateGems.gemColumns; i++)
            {
                for (int j = 0; j < CreateGems.gemFiles - 2; j++)
                {
                    if (t[i, j] >= 0 && t[i, j] <= 9 || t[i, j] == 13)
                        if (t[i, j] == t[i, j + 1] || t[i, j] == 13)
                            if (t[i, j + 1] == t[i, j + 2] || t[i, j + 1] == 13 || t[i, j + 2] == 13)
                                if (t[i, j] != 14 && t[i, j + 1] != 14)
                                    resolvable = true;
                    if (t[i, j + 1] == 13)
                        if (t[i, j] == t[i, j + 2] || t[i, j + 2] == 13)
                            if (t[i, j] != 14 && t[i, j + 2] != 14)
                                resolvable = true;
                    if (t[i, j + 2] == 13 && t[i, j] == t[i, j + 1] && t[i, j] != 14 && t[i, j + 1] != 14)
                        resolvable = true;
                }
            }

            if (resolvable)
            {
                // Only the branch for the direction of release runs. The objects and their
                // positions are swapped first, and dragx/dragy are set to the cell the gem moves
                // into.
                if (this.transform.position.z > CreateGems.initialz + 2)
                {
                    SetPositionZ(this.transform, CreateGems.initialz + 3);
                    SetPositionZ(CreateGems.GemsArray[this.myx, this.myy + 1].transform, CreateGems.initialz);
                    CreateGems.GemsArray[this.myx, this.myy] = CreateGems.GemsArray[this.myx, this.myy + 1];
                    CreateGems.GemsArray[this.myx, this.myy + 1] = this.gameObject;
                    CreateGems.dragx = this.myx;
                    CreateGems.dragy = this.myy + 1;
                    // During this wait, the neighbour still holds the destination cell as its
                    // myx/myy, so its Update sees dragx/dragy, takes its new cell from its
                    // position and clears the signal.
                    yield return new UnityEngine.WaitForSeconds(0.2f);
                    // The codes and this gem's own cell are updated only after the wait.
                    CreateGems.NumsArray[this.myx, this.myy] = CreateGems.NumsArray[this.myx, this.myy + 1];
                    CreateGems.NumsArray[this.myx, this.myy + 1] = this.mynum;
                    this.myy = this.myy + 1;
                }

                if (this.transform.position.z < CreateGems.initialz - 2)
                {
                    SetPositionZ(this.transform, CreateGems.initialz - 3);
                    SetPositionZ(CreateGems.GemsArray[this.myx, this.myy - 1].transform, CreateGems.initialz);
                    CreateGems.GemsArray[this.myx, this.myy] = CreateGems.GemsArray[this.myx, this.myy - 1];
                    CreateGems.GemsArray[this.myx, this.myy - 1] = this.gameObject;
                    CreateGems.dragx = this.myx;
                    CreateGems.dragy = this.myy - 1;
                    yield return new UnityEngine.WaitForSeconds(0.2f);
                    CreateGems.NumsArray[this.myx, this.myy] = CreateGems.NumsArray[this.myx, this.myy - 1];
                    CreateGems.NumsArray[this.myx, this.myy - 1] = this.mynum;
                    this.myy = this.myy - 1;
                }

                if (this.transform.position.x > CreateGems.initialx + 2)
                {
                    SetPositionX(this.transform, CreateGems.initialx + 3);
                    SetPositionX(CreateGems.GemsArray[this.myx + 1, this.myy].transform, CreateGems.initialx);
                    CreateGems.GemsArray[this.myx, this.myy] = CreateGems.GemsArray[this.myx + 1, this.myy];
                    CreateGems.GemsArray[this.myx + 1, this.myy] = this.gameObject;
                    CreateGems.dragx = this.myx + 1;
                    CreateGems.dragy = this.myy;
                    yield return new UnityEngine.WaitForSeconds(0.2f);
                    CreateGems.NumsArray[this.myx, this.myy] = CreateGems.NumsArray[this.myx + 1, this.myy];
                    CreateGems.NumsArray[this.myx + 1, this.myy] = this.mynum;
                    this.myx = this.myx + 1;
                }

                if (this.transform.position.x < CreateGems.initialx - 2)
                {
                    SetPositionX(this.transform, CreateGems.initialx - 3);
                    SetPositionX(CreateGems.GemsArray[this.myx - 1, this.myy].transform, CreateGems.initialx);
                    CreateGems.GemsArray[this.myx, this.myy] = CreateGems.GemsArray[this.myx - 1, this.myy];
                    CreateGems.GemsArray[this.myx - 1, this.myy] = this.gameObject;
                    CreateGems.dragx = this.myx - 1;
                    CreateGems.dragy = this.myy;
                    yield return new UnityEngine.WaitForSeconds(0.2f);
                    CreateGems.NumsArray[this.myx, this.myy] = CreateGems.NumsArray[this.myx - 1, this.myy];
                    CreateGems.NumsArray[this.myx - 1, this.myy] = this.mynum;
                    this.myx = this.myx - 1;
                }
            }
            else
            {
                // No line of three: the gem goes back to its origin.
                this.test = false;
                SetPositionX(this.transform, CreateGems.initialx);
                SetPositionZ(this.transform, CreateGems.initialz);
            }
        }

        // Reached on every path except a release without a drag.
        this.clickable = true;
    }

    public virtual void Update()
    {
        if (this.debug)
            print(CreateGems.NumsArray[this.myx, this.myy]);
        // Picks up a swap signalled by OnMouseUp. The gem whose cell matches the target is the one
        // being swapped out, and it recomputes its cell from where it was moved.
        if (CreateGems.dragx == this.myx && CreateGems.dragy == this.myy)
        {
            this.myx = (int)this.transform.position.x / 3;
            this.myy = (int)this.transform.position.z / 3;
            CreateGems.dragx = -1;
            CreateGems.dragy = -1;
        }

        // A Brick spins only about x.
        if (this.gameObject.tag == "Brick")
            this.transform.Rotate(this.rotx * UnityEngine.Time.deltaTime * this.rotspeed, 0, 0);
        else
            this.transform.Rotate(this.rotx * UnityEngine.Time.deltaTime * this.rotspeed, this.roty * UnityEngine.Time.deltaTime * this.rotspeed, this.rotz * UnityEngine.Time.deltaTime * this.rotspeed);
        // When the cell below is inactive and no fall is running, the gem takes that cell in
        // GemsArray at once. The inactive object moves up into the old cell, and moving tells
        // CreateGems that something is falling.
        if (this.myy > 0 && this.myy < CreateGems.gemFiles * 2 && !CreateGems.GemsArray[this.myx, this.myy - 1].active && !this.drop)
        {
            this.zfixed = (int)this.transform.position.z;
            this.drop = true;
            this.mytime = 0;
            this.myy--;
            UnityEngine.GameObject below = CreateGems.GemsArray[this.myx, this.myy];
            CreateGems.GemsArray[this.myx, this.myy] = this.gameObject;
            CreateGems.GemsArray[this.myx, this.myy + 1] = below;
            CreateGems.moving = true;
        }

        // mytime rises by 5 per second, so the Lerp moves the gem one cell (3 units) down in about
        // 0.2 seconds.
        this.mytime = this.mytime + UnityEngine.Time.deltaTime * 5f;
        if (this.drop)
        {
            SetPositionZ(this.transform, UnityEngine.Mathf.Lerp(this.zfixed, this.zfixed - 3, this.mytime));
        }

        // On landing the fall state is reset and only then is the gem's code written into its new
        // cell.
        if (this.transform.position.z <= this.zfixed - 3 && this.drop)
        {
            this.drop = false;
            this.zfixed = 50;
            this.mytime = 1;
            CreateGems.NumsArray[this.myx, this.myy] = this.mynum;
        }

        if (this.gameObject.tag == "MorphGem")
        {
            // Writes the current random code every frame, so matches test against the colour
            // currently shown.
            CreateGems.NumsArray[this.myx, this.myy] = this.rand;
            if (this.assignedTag != "MorphGem")
            {
                ((UnityEngine.MeshFilter)this.gameObject.GetComponent(typeof(UnityEngine.MeshFilter))).mesh = ((UnityEngine.MeshFilter)this.g0[11].GetComponent(typeof(UnityEngine.MeshFilter))).mesh;
                this.transform.localScale = new UnityEngine.Vector3(2, 2, 2);
                this.assignedTag = "MorphGem";
            }

            // Every gemRate seconds picks a code from 0 up to selectionLevel + 7 and copies that
            // gem's colour and particles.
            if (UnityEngine.Time.time > this.nextGem)
            {
                this.rand = UnityEngine.Random.Range(0, GUISettingss.selectionLevel + 8);
                this.GetComponent<UnityEngine.Renderer>().material.color = (this.createGems.GemsCopy[this.rand] as UnityEngine.GameObject).GetComponent<UnityEngine.Renderer>().material.color;
                this.ChangeParticles(this.rand);
                this.nextGem = UnityEngine.Time.time + this.gemRate;
            }

            // Pulses the scale with a 2-second period: the wave between -1 and 1 gives a factor of
            // 0.9 to 1.1, so the scale runs from 1.8 to 2.2.
            float t = UnityEngine.Time.time * 0.5f;
            t -= UnityEngine.Mathf.Floor(t);
            float wave = UnityEngine.Mathf.Sin(t * 2 * UnityEngine.Mathf.PI);
            this.transform.localScale = new UnityEngine.Vector3(2, 2, 2) * ((wave + 1) * 0.1f + 0.9f);
        }

        if (this.gameObject.tag == "Brick")
        {
            // Brick setup runs once per tag change and writes code 14, which the match check never
            // accepts.
            if (this.assignedTag != "Brick")
            {
                this.transform.localRotation = new UnityEngine.Quaternion(0, 0, 0, 0);
                CreateGems.NumsArray[this.myx, this.myy] = 14;
                this.MorphGem(14);
                this.transform.localScale = new UnityEngine.Vector3(2, 2, 2);
                this.assignedTag = "Brick";
            }
        }

        if (this.gameObject.tag == "Multicolor")
        {
            // Writes wildcard code 13 every frame, while the template look is applied once.
            CreateGems.NumsArray[this.myx, this.myy] = 13;
            if (this.assignedTag != "Multicolor")
            {
                this.MorphGem(13);
                this.assignedTag = "Multicolor";
                this.GetComponent<UnityEngine.Renderer>().materials = this.g0[13].GetComponent<UnityEngine.Renderer>().materials;
            }
        }

        // Overkill only changes the mesh; its code in NumsArray is left as it was.
        if (this.gameObject.tag == "Overkill" && this.assignedTag != "Overkill")
        {
            ((UnityEngine.MeshFilter)this.gameObject.GetComponent(typeof(UnityEngine.MeshFilter))).mesh = ((UnityEngine.MeshFilter)this.g0[10].GetComponent(typeof(UnityEngine.MeshFilter))).mesh;
            this.assignedTag = "Overkill";
        }

        if (this.gameObject.tag == "QuadBomb" && this.assignedTag != "QuadBomb")
        {
            // Template 12; MorphGem keeps its mesh and the colour copy is left out for this tag.
            this.MorphGem(12);
            this.transform.localScale = new UnityEngine.Vector3(2, 2, 2);
            this.assignedTag = "QuadBomb";
        }

        if (this.debbug)
        {
            // Forces the tempColor code and look on every frame while set.
            CreateGems.NumsArray[this.myx, this.myy] = this.tempColor;
            this.MorphGem(this.tempColor);
        }
    }

    /// <summary>
    /// Swaps the particle effect for the one on template tnum in GemsCopy and copies that
    /// template's light colour.
    /// </summary>
    public virtual void ChangeParticles(int tnum)
    {
        // Any child at all is taken as the "Diamond FX" effect and removed.
        if (this.transform.childCount > 0)
            UnityEngine.Object.Destroy(this.transform.Find("Diamond FX").gameObject);
        UnityEngine.GameObject particles = UnityEngine.Object.Instantiate<UnityEngine.GameObject>((this.createGems.GemsCopy[tnum] as UnityEngine.GameObject).transform.Find("Diamond FX").gameObject, this.transform.position, this.transform.rotation);
        if (particles)
            particles.transform.parent = this.transform;
        // Instantiate names the copy with a "(Clone)" suffix, so it is renamed to be found by the
        // next call.
        particles.name = "Diamond FX";
        ((UnityEngine.Light)this.gameObject.GetComponent(typeof(UnityEngine.Light))).color = ((UnityEngine.Light)(this.createGems.GemsCopy[tnum] as UnityEngine.GameObject).GetComponent(typeof(UnityEngine.Light))).color;
    }

    /// <summary>
    /// Copies the mesh and colour of template num, keeping the current mesh for MorphGem and the
    /// current colour for QuadBomb.
    /// </summary>
    public virtual void MorphGem(int num)
    {
        if (this.gameObject.tag != "MorphGem")
            ((UnityEngine.MeshFilter)this.gameObject.GetComponent(typeof(UnityEngine.MeshFilter))).mesh = ((UnityEngine.MeshFilter)this.g0[num].GetComponent(typeof(UnityEngine.MeshFilter))).mesh;
        if (this.gameObject.tag != "QuadBomb")
            this.GetComponent<UnityEngine.Renderer>().material.color = this.g0[num].GetComponent<UnityEngine.Renderer>().material.color;
    }
}
