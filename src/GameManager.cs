/*
 * Holds one public flag, BaseAlerted, which the host's status line prints.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public bool BaseAlerted;
}
