namespace Survive
{
#if WINDOWS || XBOX
static class Program
{
    // This is the main entry point for your application.
	static void Main()
    {
        using (SurviveGame game = new SurviveGame())
        {
            game.Run();
        }
    }
}
#endif
}
