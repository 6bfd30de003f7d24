namespace Game.Services
{
    /// <summary>
    /// Numbered from 1: a spell slot that was never given a type holds 0 and matches no spell.
    /// The number also names the hint text "ui.bonus&lt;N&gt;".
    /// </summary>
    public enum eSpellType
    {
        RUN_FAST = 1,
        WORK_FAST = 2,
        FREEZE_TIME = 3,
        BONUS_WORKER = 4,
        FAST_RESOURCES_OUTPUT = 5,
        BAG_BONUS = 6
    }
}
