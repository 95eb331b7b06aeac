/*
 * Holds seat settings and marks a seat as occupied. GetIn and GetOut set inUse and, when a Car is
 * linked, switch its driving flag for driverSeat0 and driving2 for driverSeat1.
 */
using UnityEngine;

public class seatscript : MonoBehaviour
{
    public float minGetUpAnlge;
    public seatscript mainseat;
    public float getOutHeight;

    public bool drivingActive;

    /// <summary>
    /// Both may be set, in which case entering this seat sets both flags on Car.
    /// </summary>
    public bool driverSeat0, driverSeat1;

    public Transform sitPos;
    public bool limitLessRot;
    public float rotLimit;
    public float defYrot;
    public bool relativeRotLimit;
    public float getUpLimit;
    public bool getUpForward, getUpLeft, getUpRight, getUpBack, getUpUp, getUpDown;

    public seatscript ForwardSeat;
    public seatscript RightSeat;
    public seatscript BackSeat;
    public seatscript LeftSeat;

    public bool inUse;
    public void GetIn()
    {
        inUse = true;
        if (Car != null)
        {
            if (driverSeat0)
            {
                Car.driving = true;
            }
            if (driverSeat1)
            {
                Car.driving2 = true;
            }
        }
    }
    public void GetOut()
    {
        inUse = false;
        if (Car != null)
        {
            if (driverSeat0)
            {
                Car.driving = false;
            }
            if (driverSeat1)
            {
                Car.driving2 = false;
            }
        }

    }

    /// <summary>
    /// Optional; without it GetIn and GetOut change only inUse.
    /// </summary>
    public carscript Car;


    public szankoscript szanko;

    public bool BcantSitAngle;
    public float FcantSitAngle;
}
