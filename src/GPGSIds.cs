/// <summary>
/// Holds achievement identifiers as string constants, one per achievement, so code can name an
/// achievement instead of repeating its raw identifier. The class is static and has no state or
/// methods. Every member is a const string prefixed achievement_, 36 in all. Callers pass these
/// values wherever an achievement identifier is expected, so a mistyped constant name fails at
/// compile time rather than at run time.
/// </summary>
public static class GPGSIds {
	/// <summary>
	/// Because these are const, each value is compiled into the code that uses it, so changing one
	/// means rebuilding those callers too.
	/// </summary>
	public const string achievement_new_favourite = "CgkI-5ixo9MTEAIQKg";
	public const string achievement_i_see_all = "CgkI-5ixo9MTEAIQGg";
	public const string achievement_had_a_shower = "CgkI-5ixo9MTEAIQIg";
	public const string achievement_petting_zoo = "CgkI-5ixo9MTEAIQJw";
	public const string achievement_one_small_step = "CgkI-5ixo9MTEAIQCQ";
	public const string achievement_crystal_ball = "CgkI-5ixo9MTEAIQGw";
	public const string achievement_darkness_calls = "CgkI-5ixo9MTEAIQHw";
	public const string achievement_stay_frosty = "CgkI-5ixo9MTEAIQHg";
	public const string achievement_crossy_roads = "CgkI-5ixo9MTEAIQEA";
	public const string achievement_stargazing = "CgkI-5ixo9MTEAIQBg";
	public const string achievement_raising_the_bar = "CgkI-5ixo9MTEAIQFA";
	public const string achievement_sparkle_pony = "CgkI-5ixo9MTEAIQKA";
	public const string achievement_shoot_for_the_stars = "CgkI-5ixo9MTEAIQBw";
	public const string achievement_what_a_hoot = "CgkI-5ixo9MTEAIQJg";
	public const string achievement_progression_raiding = "CgkI-5ixo9MTEAIQCw";
	public const string achievement_safe_passage = "CgkI-5ixo9MTEAIQDQ";
	public const string achievement_a_journey_begins = "CgkI-5ixo9MTEAIQDg";
	public const string achievement_acres_of_acorns = "CgkI-5ixo9MTEAIQFQ";
	public const string achievement_quick_thinking = "CgkI-5ixo9MTEAIQHA";
	public const string achievement_yes_its_a_real_thing = "CgkI-5ixo9MTEAIQJA";
	public const string achievement_connected = "CgkI-5ixo9MTEAIQEg";
	public const string achievement_journeyman = "CgkI-5ixo9MTEAIQDw";
	public const string achievement_quality_documentation = "CgkI-5ixo9MTEAIQEQ";
	public const string achievement_streaker = "CgkI-5ixo9MTEAIQJQ";
	public const string achievement_its_quickmas_time = "CgkI-5ixo9MTEAIQGA";
	public const string achievement_lifebringer = "CgkI-5ixo9MTEAIQEw";
	public const string achievement_you_spin_me_right_round = "CgkI-5ixo9MTEAIQHQ";
	public const string achievement_hare_dye = "CgkI-5ixo9MTEAIQIA";
	public const string achievement_nose_so_bright = "CgkI-5ixo9MTEAIQKQ";
	public const string achievement_the_horizon_bring_it_to_me = "CgkI-5ixo9MTEAIQCg";
	public const string achievement_red_in_the_face = "CgkI-5ixo9MTEAIQIw";
	public const string achievement_the_prophecy = "CgkI-5ixo9MTEAIQFw";
	public const string achievement_youre_a_star = "CgkI-5ixo9MTEAIQCA";
	public const string achievement_u_dun_goofd = "CgkI-5ixo9MTEAIQFg";
	public const string achievement_half_a_panda = "CgkI-5ixo9MTEAIQIQ";
	public const string achievement_completionist = "CgkI-5ixo9MTEAIQDA";
}
