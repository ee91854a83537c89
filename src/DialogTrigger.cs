/*
 * Dialog points: the prologue, the tutorial intro and outro, and for each chapter a first-level
 * intro plus a boss intro and outro.
 */
using UnityEngine;

public enum DialogTrigger {
    Prologue,

    Level_Tutorial_Intro,
    Level_Tutorial_Outro,

    Chapter_1_Level_1_Intro,

    Chapter_1_Boss_Intro,
    Chapter_1_Boss_Outro,

    Chapter_2_Level_1_Intro,

    Chapter_2_Boss_Intro,
    Chapter_2_Boss_Outro,

    Chapter_3_Level_1_Intro,

    Chapter_3_Boss_Intro,
    Chapter_3_Boss_Outro
}
