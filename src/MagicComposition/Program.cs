#if WINDOWS || XBOX

namespace MagicComposition
{
    /// <summary>
    /// アプリケーションのメイン クラス
    /// </summary>
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイント
        /// </summary>
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
#endif
