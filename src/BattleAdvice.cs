/*
 * Holds a yes/no attack decision and its message; the constructor sets both.
 */
namespace AntWar
{
    public struct BattleAdvice
    {
        public bool attack;
        public string message;

        public BattleAdvice(bool attack, string message)
        {
            this.attack = attack;
            this.message = message;
        }
    }
}
