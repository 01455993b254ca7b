/*
 * Names three resolution choices, SD, HD and FULLHD, which take the values 0, 1 and 2 in that
 * order.
 */
using UnityEngine;

public enum ResolutionType
{
    SD,
    HD,
    FULLHD,
}
