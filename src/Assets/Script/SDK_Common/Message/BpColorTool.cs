// Message_Core names it by the alias ColorTool and calls nothing on it.
public static class BpColorTool { }
