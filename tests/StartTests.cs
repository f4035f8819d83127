// The start: the title screen's length label, without a save and with one.
using System.IO;
using Xunit;

public class StartTests
{
	const string Label = "Opening/TitleCamera/TitlePage/LengthLabel: ";

	[Fact]
	public void TitleShowsNewGameWithoutSaveAndTheRecordWithOne()
	{
		using (var s = new Session())
		{
			Assert.Contains(Label + "A new creature awaits", s.Run("show Opening", "quit"));

			File.WriteAllText(s.SaveFile, "{\"BribelixDynamicData\":{\"Name\":\"Wiggles\",\"totalLengthRecord\":4}}");
			Assert.Contains(Label + "Best 5mm", s.Run("show Opening", "quit"));
		}
	}
}
