using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Posts the victory message to the chat webhook named by DISCORD_WEBHOOK_URL; with none set it
/// posts nothing.
/// </summary>
public class DiscordWebhook : MonoBehaviour
{
    private static readonly HttpClient client = new HttpClient();

    public static DiscordWebhook instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public void Say(string heroName, int hp)
    {
        string address = Environment.GetEnvironmentVariable("DISCORD_WEBHOOK_URL");
        if (string.IsNullOrEmpty(address))
        {
            return;
        }
        string json = JsonSerializer.Serialize(new { content = heroName + " won a run with " + hp + " HP left." });
        _ = Post(address, json);
    }

    /// <summary>
    /// Runs without holding up the frame; a failure is only logged.
    /// </summary>
    private static async Task Post(string address, string json)
    {
        try
        {
            HttpResponseMessage response = await client.PostAsync(address, new StringContent(json, Encoding.UTF8, "application/json"));
            Debug.Log("Webhook: " + (int)response.StatusCode);
        }
        catch (Exception e)
        {
            Debug.Log("Webhook failed: " + e.Message);
        }
    }
}
