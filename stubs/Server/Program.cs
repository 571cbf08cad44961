// Stands in for the app's back-end web service (what RestClient<T> and EmployeesServices call), answering from data.json and what the app posts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using TestXamarinApp.Model;

Server.BackEnd.Create(args).Run();

namespace Server
{
    public record Credentials(string UserName, string Password);
    public record Removal(string EmployeeCode, long DealerId, string LastWorkingDate);
    public record DealerPost(long ScheduleId);

    public static class BackEnd
    {
        /// <summary>
        /// Builds the back end: listens on --urls (default http://127.0.0.1:5080), data from
        /// --data (default data.json beside the program).
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null)
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var json = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            var path = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            var store = new Store(JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path), json));
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            List<long> idList(string list) => (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToList();
            IResult found(object o) => o == null ? Results.NotFound() : Results.Ok(o);

            app.MapPost("api/Login", (Credentials c) =>
            {
                lock (store)
                {
                    var user = store.Data.Users.FirstOrDefault(u => string.Equals(u.UserName, c.UserName, StringComparison.OrdinalIgnoreCase) && u.Password == c.Password);
                    return user == null ? Results.Unauthorized() : Results.Ok(user);
                }
            });
            app.MapGet("api/Users/{userId}", (long userId) => { lock (store) return found(store.Data.UserDetails.FirstOrDefault(u => u.UserId == userId)); });
            app.MapGet("api/Schedules", (long trainerId) => { lock (store) return store.Schedules(trainerId).ToList(); });
            app.MapGet("api/Schedules/Calculated", (long trainerId) => { lock (store) return store.Calculated(trainerId); });
            app.MapGet("api/Dealers", (string ids) => { lock (store) return store.Dealers(idList(ids)).ToList(); });
            app.MapGet("api/Staff", (long dealerId, long trainerId, string scheduleIds) => { lock (store) return store.Staff(dealerId, trainerId, idList(scheduleIds)).ToList(); });
            app.MapGet("api/Staff/{employeeCode}/Scores", (string employeeCode) => { lock (store) return found(store.Scores(employeeCode)); });
            app.MapPost("api/Staff/Remove", (Removal r) =>
            {
                lock (store)
                    store.RemovedStaff.Add(r.EmployeeCode);
                Console.WriteLine($"STAFF REMOVED {r.EmployeeCode} of dealer {r.DealerId}, last working day {r.LastWorkingDate}");
                return true;
            });
            app.MapGet("api/Questions", () => { lock (store) return store.Data.Questions.ToList(); });
            app.MapGet("api/SkillMatrix", () => { lock (store) return store.Data.SkillMatrix.ToList(); });
            app.MapGet("api/DealerQuestions", () => { lock (store) return store.Data.DealerQuestions.ToList(); });
            app.MapGet("api/Charts/{skillId}", (int skillId) => { lock (store) return store.Chart(skillId); });
            app.MapGet("api/Notifications", (long trainerId) =>
            {
                lock (store)
                    return store.Data.Notifications.Where(n => n.TrainnerId == trainerId).Select(n => new NotificationsModel { Id = n.Id, TrainnerId = n.TrainnerId, Title = n.Title, Message = n.Message, Date = n.Date, AttachedItem = n.AttachedItem, Temp = n.Title, Temp1 = n.Date }).ToList();
            });
            app.MapPost("api/StaffEvaluation/{type}", (string type, JsonElement items) =>
            {
                lock (store)
                {
                    if (type == nameof(Answers))
                        store.AddAnswers(items.Deserialize<List<Answers>>(json));
                    Keep(store, "StaffEvaluation/" + type, items);
                }
                return true;
            });
            app.MapPost("api/DealerEvaluation/{type}", (string type, JsonElement items) =>
            {
                lock (store)
                {
                    store.EvaluatedSchedules.UnionWith(items.Deserialize<List<DealerPost>>(json).Select(p => p.ScheduleId));
                    Keep(store, "DealerEvaluation/" + type, items);
                }
                return true;
            });
            app.MapGet("Leave/{trainerId}", (long trainerId) =>
            {
                loggedInUser user;
                lock (store)
                    user = store.User(trainerId);
                return user == null ? Results.NotFound() : Results.Content($"<html><head><title>Apply For Leave</title></head><body><h1>Apply For Leave</h1><p>{WebUtility.HtmlEncode(user.FirstName + " " + user.LastName)}</p></body></html>", "text/html");
            });
            app.MapPost("api/Employees", (Employee e) =>
            {
                lock (store)
                {
                    e.Id = ++store.LastEmployeeId;
                    store.Employees[e.Id] = e;
                }
                Console.WriteLine($"EMPLOYEE POSTED {e.Id}: {e.FirstName} / {e.LastName}");
                return e.Id;
            });
            app.MapPut("api/Employees/{id}", (int id, Employee e) =>
            {
                lock (store)
                {
                    if (!store.Employees.ContainsKey(id))
                        return Results.NotFound();
                    e.Id = id;
                    store.Employees[id] = e;
                }
                Console.WriteLine($"EMPLOYEE UPDATED {id}: {e.FirstName} / {e.LastName}");
                return Results.Ok(true);
            });
            app.MapDelete("api/Employees/{id}", (int id) =>
            {
                lock (store)
                    if (!store.Employees.Remove(id))
                        return Results.NotFound();
                Console.WriteLine($"EMPLOYEE DELETED {id}");
                return Results.Ok(true);
            });
            return app;
        }

        /// <summary>
        /// Keeps a posted list under its kind and prints one line for it.
        /// </summary>
        static void Keep(Store store, string kind, JsonElement items)
        {
            if (!store.Posted.TryGetValue(kind, out var list))
                store.Posted[kind] = list = new List<string>();
            list.Add(items.GetRawText());
            Console.WriteLine($"POSTED {kind}: {items.GetArrayLength()} items");
        }
    }
}
