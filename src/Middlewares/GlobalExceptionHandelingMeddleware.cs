/*
 * Wraps the rest of the request pipeline and turns any exception thrown downstream into a 500
 * response with a fixed JSON message. The exception itself is neither logged nor written to the
 * body.
 */
using System.Net.Mime;
using System.Runtime.CompilerServices;

namespace QAMARI.Middlewares
{
    public class GlobalExceptionHandelingMeddleware
    {
        private readonly RequestDelegate _next;

        public GlobalExceptionHandelingMeddleware(RequestDelegate next)
        {
            _next = next;
        }
        public async Task InvokeAsync(HttpContext context)
        {
            try
            {
                await _next(context);
            }
            catch (Exception error)
            {
                var problemDetails = new
                {
                    message = "An unexpected error occurred."
                };

                // Status and content type can only change while the response has not started.
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;

                context.Response.ContentType = MediaTypeNames.Application.Json;

                await context.Response.WriteAsJsonAsync(problemDetails);
            }
        }

    }
}
