/*
 * Adds nothing to InputBase; all behaviour comes from the base class.
 */
using UnityEngine;

public class TuochControll : InputBase {


}
