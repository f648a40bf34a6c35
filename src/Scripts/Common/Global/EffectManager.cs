/*
 * Effect loader ids with explicit values zero to nine, None being zero; each member's value is
 * fixed independently of its order.
 */
using UnityEngine;

public enum EffectLoaderType
{
    None = 0,

    Effect_ui_nitro_lv1 = 1,
    Effect_ui_nitro_lv2 = 2,
    Effect_ui_nitro_lv3 = 3,

    //解锁物件
    Effect_ui_lv_unlock = 4,
    //飞鸟效果长驻loop
    Effect_ui_lv_bird = 5,

    Effect_ui_lv_wind = 6,

    Effect_shengjienew = 7,

    Effect_juese_shengjie = 8,

    Effect_shengjinew = 9,
}
