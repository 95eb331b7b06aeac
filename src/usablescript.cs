/*
 * Lets an interactive part be slid along a track with a position from 0 to 1, or turned on two
 * clamped axes, and reports that position as a normalized value. Input deltas reach Slide or Rot,
 * which update the stored value and move TDoor or set euler angles on RT1 and RT2. They also play
 * clips on reaching or leaving an end, play an optional movement sound, and copy the values into
 * the owning building's memory. StartEndStuff sets a clip's loudness from the input and can push
 * the root Rigidbody. Refresh restores saved values through the same path after FStart has set M,
 * whose sensitivities Slide and Rot read.
 */
using UnityEngine;

public class usablescript : MonoBehaviour
{
    public bool relativeRot;
    public Transform MouseT;
    public Vector3 MouseAxis;
    public Sprite img;
    public bool moveSound;
    public AudioSource SSource;
    public AudioClip SMove;
    public bool disable;

    public AudioClip startPosStart;
    public AudioClip startPosEnd;
    public AudioClip endPosStart;
    public AudioClip endPosEnd;

    public bool startForce;
    public bool endForce;
    public float force;
    public bool Xforce;
    public bool Yforce;
    public bool Zforce;
    public bool invForce;

    public bool slideAble;
    public Transform TDoor;
    public Transform TstartPos;
    public Transform TendPos;
    public float slideSpeed;
    /// <summary>
    /// Kept within 0 to 1 by Slide; 0 puts TDoor at TstartPos and 1 puts it at TendPos.
    /// </summary>
    public float slideValue;
    /// <summary>
    /// The previous value; comparing it with slideValue detects arriving at or leaving an end.
    /// </summary>
    public float lastSlideValue;
    public bool slideX;
    public bool slideY;
    public bool slideZ;
    public bool slideXi;
    public bool slideYi;
    public bool slideZi;
    public string slideText;
    public buildingscript building;

    public float audioM;


    public bool rotateAble;
    public string rotateString;
    public bool turnable;
    public string turnString;
    public bool turned;
    public bool tuneAble;
    public string tuneString;
    public bool tunedUp;
    public bool tunedDown;
    public string tuneValue;
    public bool invX;
    public bool invY;
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
    /// <summary>
    /// Accumulated inputs, clamped to minX..maxX and minY..maxY; these values, not the transforms'
    /// angles, are what gets saved.
    /// </summary>
    public float xRot;
    public float yRot;

    /// <summary>
    /// Each flag routes xRot or yRot onto one euler component of RT1 or RT2. An X flag takes
    /// precedence over the matching Y flag, and a component with neither flag keeps its current
    /// angle.
    /// </summary>
    public bool Xto1X;
    public bool Xto1Y;
    public bool Xto1Z;
    public bool Yto1X;
    public bool Yto1Y;
    public bool Yto1Z;
    public bool Xto2X;
    public bool Xto2Y;
    public bool Xto2Z;
    public bool Yto2X;
    public bool Yto2Y;
    public bool Yto2Z;


    public float R1X;
    public float R1Y;
    public float R1Z;
    public float R2X;
    public float R2Y;
    public float R2Z;

    public Transform RT1;
    public Transform RT2;

    public mainscript M;
    public float lastXrot;
    public float lastYrot;

    /// <summary>
    /// A rotatable part maps each axis into 0..1 over its range and returns the larger result; e.g.
    /// minX 0, maxX 90 and xRot 30 give 0.33, or 0.67 with invX. An axis whose min equals its max
    /// yields 0, as does a part with neither mode set.
    /// </summary>
    public float GetValue()
    {
        if (slideAble)
        {            
            return slideValue; 
        }
        if (rotateAble)
        {
            float xValue = 0f;
            float yValue = 0f;
            if (invX)
            {
                xValue = Mathf.InverseLerp(maxX, minX, xRot);
            }
            else
            {
                xValue = Mathf.InverseLerp(minX, maxX, xRot);
            }
            if (invY)
            {
                yValue = Mathf.InverseLerp(maxY, minY, yRot);
            }
            else
            {
                yValue = Mathf.InverseLerp(minY, maxY, yRot);
            }
            return Mathf.Max(xValue, yValue);
        }
        return 0f;
    }

    /// <summary>
    /// Sets the current and last values alike, so the zero-input Slide and Rot calls reapply the
    /// door position and angles without playing any end clips.
    /// </summary>
    public void Refresh(saveclass s)
    {
        FStart();
        lastSlideValue = slideValue = s.slideValue;
        lastXrot = xRot= s.xRot;
        lastYrot = yRot = s.yRot;
        Slide(0, 0, 0);
        if (RT1 != null)
        {
            Rot(0, 0);
        }
    }

    /// <summary>
    /// Indexes building.memory.doors by this component's place in building.doors, so the two lists
    /// must match entry for entry.
    /// </summary>
    public void RefreshBuilding()
    {
        if (building != null)
        {
            building.memory.doors[building.doors.IndexOf(this)].slideValue = slideValue;
            building.memory.doors[building.doors.IndexOf(this)].xRot =  xRot;
            building.memory.doors[building.doors.IndexOf(this)].yRot =  yRot;
        }
    }

    /// <summary>
    /// Example with only slideX set: x 0.5, slideSpeed 2 and M.slideSens 0.1 give oX 0.1. That
    /// moves slideValue from 0.3 to 0.4 and puts TDoor 40% of the way to TendPos.
    /// </summary>
    public void Slide(float x, float y, float z)
    {

        float oX = 0;
        if (slideX)
        {
            oX += x * slideSpeed * M.slideSens;
            slideValue += oX;
        }
        if (slideY)
        {
            oX += y * slideSpeed * M.slideSens;
            slideValue += oX;
        }
        if (slideZ)
        {
            oX += z * slideSpeed * M.slideSens;
            slideValue += oX;
        }
        if (slideXi)
        {
            oX -= x * slideSpeed * M.slideSens;
            slideValue += oX;
        }
        if (slideYi)
        {
            oX -= y * slideSpeed * M.slideSens;
            slideValue += oX;
        }
        if (slideZi)
        {
            oX -= z * slideSpeed * M.slideSens;
            slideValue += oX;
        }
        slideValue = Mathf.Clamp(slideValue, 0f, 1f);
        if (TstartPos != null)
        {
            TDoor.position = Vector3.Lerp(TstartPos.position, TendPos.position, slideValue);
        }
        SlideSound(oX);
        MoveSound(lastSlideValue, slideValue);
        // Updated only after the sound checks, because they need the previous value.
        lastSlideValue = slideValue;
        RefreshBuilding();
    }

    /// <summary>
    /// Arriving at 0 or 1 plays that end's clip with endPos true; the input value only sets the
    /// loudness.
    /// </summary>
    public void SlideSound(float value)
    {
        if (slideValue == 0f && lastSlideValue != 0f)
        {
            if (startPosEnd != null)
            {
                StartEndStuff(startPosEnd, value, true);
            }
        }
        if (slideValue == 1f && lastSlideValue != 1f)
        {
            if (endPosEnd != null)
            {
                StartEndStuff(endPosEnd, value, true);
            }
        }

        // Leaving an end plays the start clip and passes endPos=false, as Rot does; a jump
        // straight from 0 to 1 plays this start clip and the end clip above in one call.
        if (slideValue > 0 && lastSlideValue == 0)
        {
            if (startPosStart != null)
            {
                StartEndStuff(startPosStart, value, false);
            }
        }
        if (slideValue < 1 && lastSlideValue == 1)
        {
            if (endPosStart != null)
            {
                StartEndStuff(endPosStart, value, false);
            }
        }
    }

    void Start()
    {
        FStart();
    }

    public void FStart()
    {
        M = mainscript.M;
        if (MouseT == null)
        {
            MouseT = transform;
        }
    }

    /// <summary>
    /// Without invX a positive X lowers xRot, and without invY a positive Y raises yRot; both are
    /// scaled by M.rotSens.
    /// </summary>
    public void Rot(float X, float Y)
    {
        if (invX)
        {
            xRot += X * M.rotSens;
        }
        else
        {
            xRot -= X * M.rotSens;
        }

        if (invY)
        {
            yRot -= Y * M.rotSens;
        }
        else
        {
            yRot += Y * M.rotSens;
        }

        xRot = Mathf.Clamp(xRot, minX, maxX);
        yRot = Mathf.Clamp(yRot, minY, maxY);

        // When one transform serves both sides, only RT1 is written, and a component flagged for
        // both inputs gets their sum; e.g. xRot 10 and yRot 20 give 30.
        if (RT1==RT2)
        {
            R1X = Xto1X ? xRot : Yto1X ? yRot : RT1.localEulerAngles.x;
            R1Y = Xto1Y ? xRot : Yto1Y ? yRot : RT1.localEulerAngles.y;
            R1Z = Xto1Z ? xRot : Yto1Z ? yRot : RT1.localEulerAngles.z;
            R2X = Xto2X ? xRot : Yto2X ? yRot : RT2.localEulerAngles.x;
            R2Y = Xto2Y ? xRot : Yto2Y ? yRot : RT2.localEulerAngles.y;
            R2Z = Xto2Z ? xRot : Yto2Z ? yRot : RT2.localEulerAngles.z;

            if (Xto1X && Yto1X)
            {
                R1X = xRot + yRot;
            }
            if (Xto1Y && Yto1Y)
            {
                R1Y = xRot + yRot;
            }
            if (Xto1Z && Yto1Z)
            {
                R1Z = xRot + yRot;
            }

            RT1.localEulerAngles = new Vector3(R1X, R1Y, R1Z);
        }
        else
        {
            R1X = Xto1X ? xRot : Yto1X ? yRot : RT1.localEulerAngles.x;
            R1Y = Xto1Y ? xRot : Yto1Y ? yRot : RT1.localEulerAngles.y;
            R1Z = Xto1Z ? xRot : Yto1Z ? yRot : RT1.localEulerAngles.z;
            R2X = Xto2X ? xRot : Yto2X ? yRot : RT2.localEulerAngles.x;
            R2Y = Xto2Y ? xRot : Yto2Y ? yRot : RT2.localEulerAngles.y;
            R2Z = Xto2Z ? xRot : Yto2Z ? yRot : RT2.localEulerAngles.z;

            RT1.localEulerAngles = new Vector3(R1X, R1Y, R1Z);
            RT2.localEulerAngles = new Vector3(R2X, R2Y, R2Z);
        }
        // Min limits use startPosEnd and max limits use endPosEnd, with that axis's input setting
        // the loudness. Leaving a limit, handled below, plays the start clip with endPos false.
        if (xRot == minX && lastXrot != minX)
        {
            if (startPosEnd != null)
            {
                StartEndStuff(startPosEnd, X, true);
            }
        }
        if (xRot == maxX && lastXrot != maxX)
        {
            if (endPosEnd != null)
            {
                StartEndStuff(endPosEnd, X, true);
            }
        }
        if (yRot == minY && lastYrot != minY)
        {
            if (startPosEnd != null)
            {
                StartEndStuff(startPosEnd, Y, true);
            }
        }
        if (yRot == maxY && lastYrot != maxY)
        {
            if (endPosEnd != null)
            {
                StartEndStuff(endPosEnd, Y, true);
            }
        }

        if (xRot != minX && lastXrot == minX)
        {
            if (startPosStart != null)
            {
                StartEndStuff(startPosStart, X, false);
            }
        }
        if (xRot != maxX && lastXrot == maxX)
        {
            if (endPosStart != null)
            {
                StartEndStuff(endPosStart, X, false);
            }
        }
        if (yRot != minY && lastYrot == minY)
        {
            if (startPosStart != null)
            {
                StartEndStuff(startPosStart, Y, false);
            }
        }
        if (yRot != maxY && lastYrot == maxY)
        {
            if (endPosStart != null)
            {
                StartEndStuff(endPosStart, Y, false);
            }
        }

        // One call for both axes, so an axis that did not move cannot stop the other's sound.
        if (xRot != lastXrot)
        {
            MoveSound(lastXrot, xRot);
        }
        else
        {
            MoveSound(lastYrot, yRot);
        }
        lastXrot = xRot;
        lastYrot = yRot;
        RefreshBuilding();
    }

    /// <summary>
    /// Restarts SMove without looping whenever the value changed and nothing is playing, and stops
    /// it when the value is unchanged, so it sounds only while the part keeps moving.
    /// </summary>
    public void MoveSound(float oldValue, float newValue)
    {
        if (moveSound && SSource != null)
        {
            SSource.volume = audioM;
            if (oldValue != newValue)
            {
                if (!SSource.isPlaying)
                {
                    SSource.loop = false;
                    SSource.clip = SMove;
                    SSource.Play();
                }
            }
            else
            {
                SSource.Stop();
            }
        }
    }

    public void StartEndStuff(AudioClip clip, float pvolume, bool endPos)
    {
        // Loudness follows input per second: pvolume 2, audioM 1 and deltaTime 0.02 give 2 × 50 ×
        // 0.01 = 1.
        float volume = Mathf.Abs(pvolume * audioM) * (1 / Time.deltaTime) * 0.01f;
        mainscript.PlayClipAtPoint(clip, transform.position,volume, true);
        // Sums the enabled local axes, each negated by invForce, and scales the sum by force,
        // reversing it when leaving an end. It then pushes the root Rigidbody at this position,
        // scaled by the volume clamped to 0..1.
        if (Xforce || Yforce || Zforce)
        {
            Vector3 push = Vector3.zero;
            if (Xforce)
            {
                push += invForce ? -transform.right : transform.right;
            }
            if (Yforce)
            {
                push +=invForce? -transform.up: transform.up;
            }
            if (Zforce)
            {
                push +=invForce? -transform.forward: transform.forward;
            }
            push = push * force;
            if (!endPos)
            {
                push = -push;
            }
            if (transform.root.GetComponent<Rigidbody>() != null)
            {
                transform.root.GetComponent<Rigidbody>().AddForceAtPosition(Mathf.Clamp(volume, 0f, 1f) * push, transform.position);
            }
        }
    }

    /// <summary>
    /// Carries the three values Refresh restores, on top of the save manager's base class.
    /// </summary>
    [System.Serializable]
    public class saveclass : saveloadmanagerscript.saveclass
    {
        public float slideValue;
        public float xRot;
        public float yRot;
    }

}
