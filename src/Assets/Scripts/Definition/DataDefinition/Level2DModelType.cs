// level_scene_res_id / 10 of the level table: the kind of scenery.
public enum Level2DModelType
{
}
