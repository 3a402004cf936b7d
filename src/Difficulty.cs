/*
 * Three difficulty levels numbered 0 to 2, with no count member.
 */
namespace LightsOff
{
    public enum Difficulty
    {
        DIFFICULTY_EASY,
        DIFFICULTY_NORMAL,
        DIFFICULTY_HARD,
    }
}
