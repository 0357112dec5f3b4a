// Stands in for the cloud server's HTTP API that the local server calls (004 CloudHttpClient and
// DbExportReadyRequestHandler): claim a location by its key, validate and clear setup codes through 007
// LocationSetupService, build an export of a location, and download it.
using System;
using Google.Protobuf.WellKnownTypes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.DataMessage.Grpc;

namespace ZaldaTix.CloudStandIn
{
    public static class CloudRoutes
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("api/locationapi/claimlocation", async (string locationkey, DefaultDbContext db, ITenantIdentifierService tenants) =>
            {
                var location = await db.Locations.FirstOrDefaultAsync(l => l.EncryptionKey == locationkey);
                return location == null ? Results.NotFound() : Results.Ok(await tenants.GetAllTenantIdentifiersOfLocation(location.LocationID));
            });
            app.MapGet("api/setupCode/ValidateSetupCode", async (string code, ILocationSetupService setups) =>
                Results.Ok(await setups.ValidateSetupCode(code)));
            app.MapGet("api/setupCode/ClearCompleteSetupCode", async (Guid locationSetupID, ILocationSetupService setups) =>
                Results.Ok(await setups.ClearCompleteSetupCode(locationSetupID)));
            app.MapPost("api/locationapi/ClaimLocationTest", async (Guid locationId, string compressPassword, HttpRequest request,
                DefaultDbContext db, ITenantIdentifierService tenants, CloudStore store) =>
            {
                var (zip, checkSum) = await CloudExport.BuildAsync(db, locationId, compressPassword);
                var exportID = store.AddExport(zip);
                var locationTenant = await tenants.GetTenantIdentifierOfLocation(locationId);
                store.ExportReady(locationTenant.TenantIdentifierID, new DbExportReadyReply
                {
                    LocationTenantIdentifierId = locationTenant.TenantIdentifierID.ToString(),
                    DownloadUrl = $"{request.Scheme}://{request.Host}/api/export/{exportID}",
                    ExpireOn = Timestamp.FromDateTime(DateTime.UtcNow.AddMinutes(30)),
                    CheckSum = checkSum
                });
                return Results.Ok();
            });
            app.MapGet("api/export/{exportID}", (Guid exportID, CloudStore store) =>
                store.GetExport(exportID) is byte[] zip ? Results.File(zip, "application/zip") : Results.NotFound());
        }
    }
}
