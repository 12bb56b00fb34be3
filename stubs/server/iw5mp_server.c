/*
 * Stand-in for the game's dedicated server (a host program that is not rebuilt here): the part of
 * its state the Addon reads through Module1's natives -- client slots, dvars, the queue of console
 * commands -- and the entry points bound to them, plus what the stand-in console program and the
 * tests use to fill a slot, set a dvar, take the next queued command and hear what players receive.
 */
#include <pthread.h>
#include <stddef.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_SLOTS 18

/* One client slot, laid out where ServerClient.SetInformation reads it. */
typedef struct
{
	char name[0x54];
	int ping;
	char unused1[0x68 - 0x58];
	int rate;
	char unused2[0x20870 - 0x6C];
	char xuid[0x20];
	int valid;
} ConnectionInfo_t;

_Static_assert(offsetof(ConnectionInfo_t, ping) == 0x54, "ping");
_Static_assert(offsetof(ConnectionInfo_t, rate) == 0x68, "rate");
_Static_assert(offsetof(ConnectionInfo_t, xuid) == 0x20870, "xuid");

typedef struct
{
	const char *name;
	char value[256];
} dvar_t;

typedef struct command_s
{
	struct command_s *next;
	char text[];
} command_t;

/* Called once for each player a line reaches: name, kind (0 chat, 1 bold), text. */
typedef void (*text_handler_t)(const char *name, int kind, const char *text);

static ConnectionInfo_t clients[MAX_SLOTS];
static dvar_t dvars[] = {
	{ "mapname", "" },
	{ "g_gametype", "dm" },
	{ "sv_maxclients", "18" },
	{ "sv_kickbantime", "3600" },
	{ "sv_maprotation", "" },
};
static int running;
static command_t *queue_head, *queue_tail;
static pthread_mutex_t queue_lock = PTHREAD_MUTEX_INITIALIZER;
static text_handler_t text_handler;

static dvar_t *find_dvar(const char *name)
{
	for (size_t i = 0; i < sizeof(dvars) / sizeof(dvars[0]); i++)
		if (strcasecmp(dvars[i].name, name) == 0)
			return &dvars[i];
	return NULL;
}

/* ---- the entry points Module1 binds to ---- */

ConnectionInfo_t *GetCIClientByNum(int num)
{
	return num >= 0 && num < MAX_SLOTS ? &clients[num] : NULL;
}

int IsClientValid(ConnectionInfo_t *client)
{
	return client->valid;
}

int GetMaxClients(void)
{
	int max = atoi(find_dvar("sv_maxclients")->value);
	return max < MAX_SLOTS ? max : MAX_SLOTS;
}

int GetServer(void)
{
	return running;
}

/* The dvar's value, or NULL for a dvar the server does not have. */
const char *Dvar_FindVar(const char *name)
{
	dvar_t *dvar = find_dvar(name);
	return dvar ? dvar->value : NULL;
}

void Cbuf_AddText(const char *text)
{
	size_t length = strlen(text);
	command_t *command = malloc(sizeof(command_t) + length + 1);
	memcpy(command->text, text, length + 1);
	command->next = NULL;
	pthread_mutex_lock(&queue_lock);
	if (queue_tail)
		queue_tail->next = command;
	else
		queue_head = command;
	queue_tail = command;
	pthread_mutex_unlock(&queue_lock);
}

/* A NULL client means every connected player. */
void SendClientText(ConnectionInfo_t *client, int kind, const char *text)
{
	for (int i = 0; i < MAX_SLOTS; i++)
		if (clients[i].valid && (client == NULL || client == &clients[i]) && text_handler)
			text_handler(clients[i].name, kind, text);
}

/* ---- the host's side ---- */

void SV_SetTextHandler(text_handler_t handler)
{
	text_handler = handler;
}

/* Loads a map: sets mapname and marks the server as running. */
void SV_SpawnServer(const char *map)
{
	strncpy(find_dvar("mapname")->value, map, sizeof(dvars[0].value) - 1);
	running = 1;
}

/* Drops every player and stops the server. */
void SV_Shutdown(void)
{
	memset(clients, 0, sizeof(clients));
	running = 0;
}

/* Returns 0 for a dvar the server does not have. */
int SV_SetDvar(const char *name, const char *value)
{
	dvar_t *dvar = find_dvar(name);
	if (!dvar)
		return 0;
	strncpy(dvar->value, value, sizeof(dvar->value) - 1);
	return 1;
}

/* Fills the first free slot below sv_maxclients and returns it, or -1 when the server is full. */
int SV_ClientConnect(const char *xuid, int ping, int rate, const char *name)
{
	for (int i = 0; i < GetMaxClients(); i++)
	{
		if (clients[i].valid)
			continue;
		memset(&clients[i], 0, sizeof(clients[i]));
		strncpy(clients[i].name, name, sizeof(clients[i].name) - 1);
		strncpy(clients[i].xuid, xuid, sizeof(clients[i].xuid) - 1);
		clients[i].ping = ping;
		clients[i].rate = rate;
		clients[i].valid = 1;
		return i;
	}
	return -1;
}

void SV_DropClient(int num)
{
	if (num >= 0 && num < MAX_SLOTS)
		clients[num].valid = 0;
}

/* Moves the oldest queued command into buffer; returns 0 when the queue is empty. */
int Cbuf_TakeText(char *buffer, int size)
{
	pthread_mutex_lock(&queue_lock);
	command_t *command = queue_head;
	if (command)
	{
		queue_head = command->next;
		if (!queue_head)
			queue_tail = NULL;
	}
	pthread_mutex_unlock(&queue_lock);
	if (!command)
		return 0;
	strncpy(buffer, command->text, size - 1);
	buffer[size - 1] = 0;
	free(command);
	return 1;
}
