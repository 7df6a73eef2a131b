// Stand-in for the studio SDK's "more games" page (TGMoreGames): no store page can open here; it records the request.
public static class TGMoreGames
{
    public static int requests;

    public static void ShowMoreGames()
    {
        requests++;
    }
}
