using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.RestClient;
using TestXamarinApp.Model;

namespace TestXamarinApp.Services
{
    /// <summary>
    /// Creates, changes and deletes employees on the back end's api/Employees.
    /// </summary>
    public class EmployeesServices
    {
        private static readonly HttpClient client = new HttpClient();

        private static string Url(string path) => RestClient<Employee>.BaseAddress + "api/Employees" + path;

        private static StringContent Json(Employee employee) => new StringContent(JsonConvert.SerializeObject(employee), Encoding.UTF8, "application/json");

        /// <summary>
        /// The back end answers with the stored record's id, kept on the employee so Update and
        /// Delete act on that record.
        /// </summary>
        public async Task PostEmployeeAsync(Employee employee)
        {
            try
            {
                var response = await client.PostAsync(Url(""), Json(employee));
                if (response.IsSuccessStatusCode)
                    employee.Id = JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception)
            {
            }
        }

        public async Task PutEmployeeAsync(int id, Employee employee)
        {
            try
            {
                await client.PutAsync(Url("/" + id), Json(employee));
            }
            catch (Exception)
            {
            }
        }

        public async Task DeleteEmployeeAsync(int id, Employee employee)
        {
            try
            {
                await client.DeleteAsync(Url("/" + id));
            }
            catch (Exception)
            {
            }
        }
    }
}
