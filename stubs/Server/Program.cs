// Stand-in for the school's web service: `dotnet run --project stubs/Server` listens on
// http://localhost:5080 (--urls changes it). Its content comes from data.json beside it.
SchoolServer.SchoolService.Build(args).Run();
