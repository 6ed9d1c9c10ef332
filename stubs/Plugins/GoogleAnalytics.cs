// Stand-in for the Google analytics plugin (Google.analytics, GoogleAnalyticsTracker): none is set up here, so
// Google.analytics stays null and the game's GoogleAnalytics logs its page views to the console.
public static class Google
{
	public static GoogleAnalyticsTracker analytics;
}

public class GoogleAnalyticsTracker
{
	public void logPageView(string page) { System.Console.WriteLine("page view: " + page); }
}
