// Stands in for the hospital's Web API server and content hosts: run with --urls http://127.0.0.1:PORT [--data data.json].
WebAPI.WebApiHost.Create(args).Run();
