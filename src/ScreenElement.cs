/*
 * Declares ScreenElement, five screens numbered from zero with ScreenNone first.
 */
using UnityEngine;

public enum ScreenElement
{
    ScreenNone,
    ScreenIntro,
    ScreenSelectGroup,
    ScreenSelectStage,
    ScreenPlay
}
