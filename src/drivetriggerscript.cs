/*
 * Only holds a public carscript reference and has no behaviour of its own.
 */
using UnityEngine;

public class drivetriggerscript : MonoBehaviour
{
    public carscript Car;
}
