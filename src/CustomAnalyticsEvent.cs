/// <summary>
/// Thirty-seven event names in lowercase with underscores, so ToString on a member gives that exact
/// lowercase text. Values run from 0 for app_launch to 36 for appsflyer_conversion_data. Inserting
/// a member partway down renumbers every member after it, which changes any integer already stored
/// for those members.
/// </summary>
public enum CustomAnalyticsEvent
{
	app_launch,
	nav_menu,
	endless_mode_started,
	endless_mode_ended,
	endless_mode_revived,
	race_started,
	race_ended,
	race_quit,
	car_captured,
	car_upgraded,
	car_repaired,
	car_repair_expedited,
	car_progress_completed,
	mission_skipped,
	mission_completed,
	mission_reward_collected,
	all_missions_completed,
	score_multiplier_increased,
	costume_item_unlocked,
	headstart_purchased,
	mystery_box_purchased,
	in_app_purchase_completed,
	in_app_purchase_failed,
	ad_viewed,
	cash_added,
	cash_deducted,
	music_toggle,
	sfx_toggle,
	tutorial_stage_started,
    tutorial_ingame_touch_and_hold_finished,
    tutorial_ingame_release_to_jump_finished,
    tutorial_ingame_hold_to_land_finished,
    tutorial_ingame_drag_to_steer_finished,
    last_event_before_quit,
    firebase_dynamic_link_callback,
	appsflyer_attribution,
	appsflyer_conversion_data
}
