/*
 * Stand-in for the native PS2 wrapper library that src/Wrapper.cs binds to. The real library
 * can't be had here; this plain replacement lets the bindings run. Each instance stands for one
 * connected drive: it holds the loaded description (a text format, one record a line, see
 * README.md), the current values, the protections, the consistency switch and the file mailbox.
 * The projects that call the bindings compile it with gcc into lib<Wrapper.wrapperPath>.so.
 */
#include <stddef.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { uint16_t value; const char *mnemonic; int mixed; } choice_t;
typedef struct { uint16_t address, value; } affect_t;

typedef struct {
    uint16_t address; const char *mnemonic;
    int32_t type, safety, storage, decimals;
    uint16_t min, max, default_value, zone, unit_index, value;
    int16_t unit_multiplier;
    const char *unit;
    int has_default, is_signed, hidden, protect, unknown;
    choice_t *choices; int nchoices;
    affect_t *affects; int naffects;
} param_t;

typedef struct { uint16_t first; uint8_t evolution, count; } block_t;

/* A family or an applicative function: its parameters, named by mnemonic until the load resolves them. */
typedef struct {
    uint16_t id; const char *name;
    char **mnemonics; uint16_t *addresses; int count;
} group_t;

typedef struct {
    char *text;
    uint8_t version, evolution, pam_evolution;
    param_t *params; int nparams;
    block_t *blocks; int nblocks;
    group_t *families; int nfamilies;
    group_t *appfcts; int nappfcts;
} dico_t;

typedef struct { uint8_t ids[4]; uint8_t *data; uint16_t size; } file_t;

typedef struct {
    int has_ids; uint8_t ids[4];
    uint8_t *buffer; uint16_t size;
    file_t *files; int nfiles;
} mailbox_t;

typedef struct { dico_t *dico; int consistency; mailbox_t mailbox; } pam_t;

/* Makes room for one more element at the end of an array of count elements. */
static void *grow(void *array, int count, size_t size)
{
    array = realloc(array, (count + 1) * size);
    memset((char *)array + count * size, 0, size);
    return array;
}

static void free_dico(dico_t *d)
{
    int i;
    if (!d) return;
    for (i = 0; i < d->nparams; i++) { free(d->params[i].choices); free(d->params[i].affects); }
    for (i = 0; i < d->nfamilies; i++) { free(d->families[i].mnemonics); free(d->families[i].addresses); }
    for (i = 0; i < d->nappfcts; i++) { free(d->appfcts[i].mnemonics); free(d->appfcts[i].addresses); }
    free(d->params); free(d->blocks); free(d->families); free(d->appfcts); free(d->text); free(d);
}

/* The parameter of d with that mnemonic, or NULL. */
static param_t *named(dico_t *d, const char *mnemonic)
{
    int i;
    for (i = 0; d && mnemonic && i < d->nparams; i++)
        if (!strcmp(d->params[i].mnemonic, mnemonic)) return &d->params[i];
    return NULL;
}

static param_t *find(pam_t *pam, uint16_t address)
{
    int i;
    if (!pam || !pam->dico) return NULL;
    for (i = 0; i < pam->dico->nparams; i++)
        if (pam->dico->params[i].address == address) return &pam->dico->params[i];
    return NULL;
}

/* A decimal or 0x.. hex number, negative ones kept as their 16-bit form. */
static int number(const char *s, long *out)
{
    char *end;
    const char *digits = s[0] == '-' ? s + 1 : s;
    *out = strtol(s, &end, digits[0] == '0' && (digits[1] == 'x' || digits[1] == 'X') ? 16 : 10);
    return *s && !*end;
}

/* Reads fields[first..count) as numbers into out. */
static int numbers(char **fields, int first, int count, long *out)
{
    int i;
    for (i = first; i < count; i++)
        if (!number(fields[i], &out[i - first])) return 0;
    return 1;
}

static int resolve(dico_t *d, group_t *groups, int ngroups)
{
    int g, i;
    for (g = 0; g < ngroups; g++) {
        groups[g].addresses = calloc(groups[g].count + 1, sizeof(uint16_t));
        for (i = 0; i < groups[g].count; i++) {
            param_t *p = named(d, groups[g].mnemonics[i]);
            if (!p) return 0;
            groups[g].addresses[i] = p->address;
        }
    }
    return 1;
}

/* The keywords of a line, in the order of keywords[]; those from DICTIONARY on describe no parameter. */
enum { PARAM, TYPES, RANGE, DEFAULT, UNIT, DECIMALS, ZONE, FLAGS, LIST, MIXED, AFFECTS,
       DICTIONARY, BLOCK, FAMILY, APPFCT, KEYWORDS };

/* Parses one line's fields into d; false for a bad line. */
static int parse_line(dico_t *d, char **f, int n)
{
    static const char *keywords[] = { "param", "types", "range", "default", "unit", "decimals", "zone",
        "flags", "list", "mixed", "affects", "dictionary", "block", "family", "appfct" };
    static const int fields[] = { 3, 4, 3, 2, 4, 2, 2, 1, 3, 3, 3, 4, 3, 2, 3 };
    int k = 0, i;
    long v[3];
    param_t *p;
    while (k < KEYWORDS && strcmp(f[0], keywords[k])) k++;
    if (k == KEYWORDS || n < fields[k]) return 0;
    if (k >= DICTIONARY) {
        group_t *g;
        if (k == DICTIONARY) {
            if (!numbers(f, 1, 4, v)) return 0;
            d->version = v[0]; d->evolution = v[1]; d->pam_evolution = v[2];
            return 1;
        }
        if (!numbers(f, 1, k == BLOCK ? 3 : 2, v)) return 0;
        if (k == BLOCK) {
            d->blocks = grow(d->blocks, d->nblocks, sizeof(block_t));
            d->blocks[d->nblocks].first = v[0];
            d->blocks[d->nblocks++].evolution = v[1];
            return 1;
        }
        if (k == FAMILY) { d->families = grow(d->families, d->nfamilies, sizeof(group_t)); g = &d->families[d->nfamilies++]; }
        else { d->appfcts = grow(d->appfcts, d->nappfcts, sizeof(group_t)); g = &d->appfcts[d->nappfcts++]; g->name = f[2]; }
        g->id = v[0];
        g->count = n - fields[k];
        g->mnemonics = malloc((g->count + 1) * sizeof(char *));
        memcpy(g->mnemonics, f + fields[k], g->count * sizeof(char *));
        return 1;
    }
    if (k == PARAM) {
        if (!number(f[1], v)) return 0;
        d->params = grow(d->params, d->nparams, sizeof(param_t));
        d->params[d->nparams].address = v[0];
        d->params[d->nparams++].mnemonic = f[2];
        return 1;
    }
    if (!d->nparams) return 0;
    p = &d->params[d->nparams - 1];
    if (k == FLAGS) {
        for (i = 1; i < n; i++) {
            if (!strcmp(f[i], "signed")) p->is_signed = 1;
            else if (!strcmp(f[i], "hidden")) p->hidden = 1;
            else if (!strcmp(f[i], "protected")) p->protect = 1;
            else if (!strcmp(f[i], "unknown")) p->unknown = 1;
            else return 0;
        }
        return 1;
    }
    if (k == UNIT) {
        if (!numbers(f, 2, 4, v)) return 0;
        p->unit = f[1]; p->unit_index = v[0]; p->unit_multiplier = v[1];
        return 1;
    }
    if (k == LIST || k == MIXED) {
        if (!number(f[1], v)) return 0;
        p->choices = grow(p->choices, p->nchoices, sizeof(choice_t));
        p->choices[p->nchoices].value = v[0];
        p->choices[p->nchoices].mnemonic = f[2];
        p->choices[p->nchoices++].mixed = k == MIXED;
        return 1;
    }
    if (!numbers(f, 1, fields[k], v)) return 0;
    switch (k) {
    case TYPES: p->type = v[0]; p->safety = v[1]; p->storage = v[2]; break;
    case RANGE: p->min = v[0]; p->max = v[1]; break;
    case DEFAULT: p->default_value = v[0]; p->has_default = 1; break;
    case DECIMALS: p->decimals = v[0]; break;
    case ZONE: p->zone = v[0]; break;
    default: /* AFFECTS */
        p->affects = grow(p->affects, p->naffects, sizeof(affect_t));
        p->affects[p->naffects].address = v[0];
        p->affects[p->naffects++].value = v[1];
    }
    return 1;
}

static dico_t *parse(const char *buffer, int32_t size)
{
    dico_t *d = calloc(1, sizeof(dico_t));
    char *line, *next, **fields = NULL;
    int ok = 1, i, j;
    size_t length = strnlen(buffer, size);
    d->text = malloc(length + 1);
    memcpy(d->text, buffer, length);
    d->text[length] = 0;
    for (line = d->text; ok && line; line = next) {
        char *field, *save, *comment;
        int n = 0;
        next = strchr(line, '\n');
        if (next) *next++ = 0;
        if ((comment = strchr(line, '#'))) *comment = 0;
        for (field = strtok_r(line, " \t\r", &save); field; field = strtok_r(NULL, " \t\r", &save)) {
            fields = grow(fields, n, sizeof(char *));
            fields[n++] = field;
        }
        if (n) ok = parse_line(d, fields, n);
    }
    free(fields);
    ok = ok && resolve(d, d->families, d->nfamilies) && resolve(d, d->appfcts, d->nappfcts);
    for (i = 0; ok && i < d->nblocks; i++) {
        uint32_t end = 0x10000;
        for (j = 0; j < d->nblocks; j++)
            if (d->blocks[j].first > d->blocks[i].first && d->blocks[j].first < end) end = d->blocks[j].first;
        for (j = 0; j < d->nparams; j++)
            if (d->params[j].address >= d->blocks[i].first && d->params[j].address < end) d->blocks[i].count++;
    }
    for (i = 0; i < d->nparams; i++) d->params[i].value = d->params[i].default_value;
    if (ok) return d;
    free_dico(d);
    return NULL;
}

/* ---- instance ---- */

void *pam_create_instance(const char *dll_path)
{
    pam_t *pam = calloc(1, sizeof(pam_t));
    (void)dll_path;
    pam->consistency = 1;
    return pam;
}

int32_t pam_destroy_instance(pam_t *pam)
{
    int i;
    if (!pam) return 0;
    free_dico(pam->dico);
    for (i = 0; i < pam->mailbox.nfiles; i++) free(pam->mailbox.files[i].data);
    free(pam->mailbox.files);
    free(pam->mailbox.buffer);
    free(pam);
    return 1;
}

int32_t load_device_description(pam_t *pam, const char *file_buffer, int32_t buffer_size)
{
    dico_t *d;
    if (!pam || !file_buffer || buffer_size <= 0 || !(d = parse(file_buffer, buffer_size))) return 0;
    free_dico(pam->dico);
    pam->dico = d;
    pam->consistency = 1;
    return 1;
}

int32_t enable_consistency(pam_t *pam) { if (!pam) return 0; pam->consistency = 1; return 1; }
int32_t disable_consistency(pam_t *pam) { if (!pam) return 0; pam->consistency = 0; return 1; }
int32_t flush_errors(pam_t *pam) { return pam != NULL; }

int32_t back_to_factory_settings(pam_t *pam)
{
    int i;
    if (!pam) return 0;
    for (i = 0; pam->dico && i < pam->dico->nparams; i++)
        if (pam->dico->params[i].has_default) pam->dico->params[i].value = pam->dico->params[i].default_value;
    return 1;
}

/* ---- values ---- */

int32_t read_value(pam_t *pam, uint16_t *out_value, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p || p->unknown) return 0;
    *out_value = p->value;
    return 1;
}

int32_t write_value(pam_t *pam, uint16_t value, uint16_t address)
{
    param_t *p = find(pam, address);
    int i, ok;
    if (!p || p->unknown || p->protect) return 0;
    ok = !pam->consistency || (p->is_signed
        ? (int16_t)value >= (int16_t)p->min && (int16_t)value <= (int16_t)p->max
        : value >= p->min && value <= p->max);
    for (i = 0; !ok && i < p->nchoices; i++) ok = p->choices[i].value == value;
    if (ok) p->value = value;
    return ok;
}

/* ---- description of a parameter ---- */

int32_t get_address(pam_t *pam, uint16_t *out_address, const char *mnemonic)
{
    param_t *p = named(pam ? pam->dico : NULL, mnemonic);
    if (!p) return 0;
    *out_address = p->address;
    return 1;
}

int32_t get_mnemonic(pam_t *pam, uint16_t address, const char **mnemonic)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    *mnemonic = p->mnemonic;
    return 1;
}

int32_t get_types(pam_t *pam, int32_t *type, int32_t *safety, int32_t *storage, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    *type = p->type; *safety = p->safety; *storage = p->storage;
    return 1;
}

int32_t get_range(pam_t *pam, uint16_t *minimum, uint16_t *maximum, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    *minimum = p->min; *maximum = p->max;
    return 1;
}

int32_t get_default_value(pam_t *pam, int32_t *has_default, uint16_t *default_value, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    *has_default = p->has_default;
    if (p->has_default) *default_value = p->default_value;
    return 1;
}

int32_t get_number_of_decimals(pam_t *pam, int32_t *decimals, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    *decimals = p->decimals;
    return 1;
}

int32_t get_unit_mnemonic(pam_t *pam, uint16_t address, const char **unit)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    if (p->unit) *unit = p->unit;
    return 1;
}

int32_t get_unit_drivecom(pam_t *pam, uint16_t *unit_index, int16_t *unit_multiplier, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    *unit_index = p->unit_index; *unit_multiplier = p->unit_multiplier;
    return 1;
}

int32_t get_eeprom_gp_zone_mask_value(pam_t *pam, uint16_t *zone, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    *zone = p->zone;
    return 1;
}

static int32_t flag(pam_t *pam, int32_t *out, uint16_t address, size_t offset, int inverted)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    *out = *(int *)((char *)p + offset) != inverted;
    return 1;
}

int32_t is_signed(pam_t *pam, int32_t *out, uint16_t address) { return flag(pam, out, address, offsetof(param_t, is_signed), 0); }
int32_t is_visible(pam_t *pam, int32_t *out, uint16_t address) { return flag(pam, out, address, offsetof(param_t, hidden), 1); }
int32_t is_protected(pam_t *pam, int32_t *out, uint16_t address) { return flag(pam, out, address, offsetof(param_t, protect), 0); }
int32_t is_known_by_a_device(pam_t *pam, int32_t *out, uint16_t address) { return flag(pam, out, address, offsetof(param_t, unknown), 1); }

int32_t set_protection(pam_t *pam, int32_t protect, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    p->protect = protect != 0;
    return 1;
}

/* ---- list and mixed values ---- */

/* The index-th choice of the given kind, or NULL. */
static choice_t *choice(param_t *p, int mixed, int32_t index)
{
    int i;
    for (i = 0; p && i < p->nchoices; i++)
        if (p->choices[i].mixed == mixed && index-- == 0) return &p->choices[i];
    return NULL;
}

static int32_t count_choices(pam_t *pam, int32_t *count, uint16_t address, int mixed)
{
    param_t *p = find(pam, address);
    int i;
    if (!p) return 0;
    for (*count = 0, i = 0; i < p->nchoices; i++) *count += p->choices[i].mixed == mixed;
    return 1;
}

int32_t get_number_of_list_mnemonics(pam_t *pam, int32_t *count, uint16_t address) { return count_choices(pam, count, address, 0); }
int32_t get_number_of_mixed_mnemonics(pam_t *pam, int32_t *count, uint16_t address) { return count_choices(pam, count, address, 1); }

int32_t get_one_list_mnemonic(pam_t *pam, int32_t index, uint16_t address, const char **mnemonic)
{
    choice_t *c = choice(find(pam, address), 0, index);
    if (!c) return 0;
    *mnemonic = c->mnemonic;
    return 1;
}

int32_t get_one_mixed_specific_value(pam_t *pam, uint16_t *value, int32_t index, uint16_t address, const char **mnemonic)
{
    choice_t *c = choice(find(pam, address), 1, index);
    if (!c) return 0;
    *value = c->value;
    *mnemonic = c->mnemonic;
    return 1;
}

/* Hands out a new array of the first uint16_t field of n items of the given size. */
static void hand_out(int32_t *count, uint16_t **values, const void *items, int n, size_t size)
{
    int i;
    *values = malloc((n + 1) * sizeof(uint16_t));
    for (i = 0; i < n; i++) (*values)[i] = *(const uint16_t *)((const char *)items + i * size);
    *count = n;
}

int32_t get_possible_list_values(pam_t *pam, int32_t *count, uint16_t **values, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    hand_out(count, values, p->choices, p->nchoices, sizeof(choice_t));
    return 1;
}

void release_possible_list_values(uint16_t **values) { free(*values); *values = NULL; }

/* ---- producer relations ---- */

int32_t get_producer_affected_values(pam_t *pam, int32_t *count, uint16_t **values, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p) return 0;
    hand_out(count, values, p->affects, p->naffects, sizeof(affect_t));
    return 1;
}

void release_producer_affected_values(uint16_t **values) { free(*values); *values = NULL; }

int32_t get_producer_default_values(pam_t *pam, int32_t *count, uint16_t *values, uint16_t address)
{
    param_t *p = find(pam, address);
    int i;
    if (!p) return 0;
    for (i = 0; i < p->naffects && i < *count; i++) values[i] = p->affects[i].value;
    *count = p->naffects;
    return 1;
}

/* ---- dictionary ---- */

dico_t *get_dictionary(pam_t *pam) { return pam ? pam->dico : NULL; }
int32_t release_dictionary(pam_t *pam, dico_t *dico) { return pam && dico && pam->dico == dico; }
uint8_t get_version(dico_t *d) { return d ? d->version : 0; }
uint8_t get_evolution_index(dico_t *d) { return d ? d->evolution : 0; }
uint8_t get_PAM_evolution_index(dico_t *d) { return d ? d->pam_evolution : 0; }

uint8_t get_number_of_blocks(dico_t *d) { return d ? d->nblocks : 0; }
block_t *get_a_block(dico_t *d, uint8_t index) { return d && index < d->nblocks ? &d->blocks[index] : NULL; }
uint8_t get_DB_evolution_index(block_t *b) { return b ? b->evolution : 0; }
uint8_t get_DB_number_of_parameters(block_t *b) { return b ? b->count : 0; }
uint16_t get_first_parameter_logical_address(block_t *b) { return b ? b->first : 0; }

int32_t release_block(dico_t *d, block_t *b)
{
    int i;
    for (i = 0; d && b && i < d->nblocks; i++)
        if (&d->blocks[i] == b) return 1;
    return 0;
}

static int holds(group_t *groups, int ngroups, group_t *g)
{
    int i;
    for (i = 0; g && i < ngroups; i++)
        if (&groups[i] == g) return 1;
    return 0;
}

static int32_t address_by_index(group_t *g, uint16_t *address, int32_t index)
{
    if (!g || index < 0 || index >= g->count) return 0;
    *address = g->addresses[index];
    return 1;
}

static int32_t knows(group_t *g, uint16_t address)
{
    int i;
    for (i = 0; g && i < g->count; i++)
        if (g->addresses[i] == address) return 1;
    return 0;
}

int32_t get_number_of_families(dico_t *d) { return d ? d->nfamilies : 0; }
group_t *get_family(dico_t *d, int32_t index) { return d && index >= 0 && index < d->nfamilies ? &d->families[index] : NULL; }
int32_t release_family(dico_t *d, group_t *g) { return d && holds(d->families, d->nfamilies, g); }
uint16_t get_FAM_identifier(group_t *g) { return g ? g->id : 0; }
int32_t get_FAM_number_of_parameters(group_t *g) { return g ? g->count : 0; }
int32_t get_FAM_parameter_address_by_index(group_t *g, uint16_t *address, int32_t index) { return address_by_index(g, address, index); }
int32_t know_FAM_a_parameter(group_t *g, uint16_t address) { return knows(g, address); }

int32_t get_number_of_applicative_functions(dico_t *d) { return d ? d->nappfcts : 0; }
group_t *get_DIC_applicative_function(dico_t *d, int32_t index) { return d && index >= 0 && index < d->nappfcts ? &d->appfcts[index] : NULL; }
int32_t release_DIC_applicative_function(dico_t *d, group_t *g) { return d && holds(d->appfcts, d->nappfcts, g); }
uint16_t get_APF_identifier(group_t *g) { return g ? g->id : 0; }
int32_t get_APF_number_of_parameters(group_t *g) { return g ? g->count : 0; }
int32_t get_APF_parameter_address_by_index(group_t *g, uint16_t *address, int32_t index) { return address_by_index(g, address, index); }
int32_t know_APF_a_parameter(group_t *g, uint16_t address) { return knows(g, address); }

int32_t get_name(group_t *g, const char **name)
{
    if (!g || !g->name) return 0;
    *name = g->name;
    return 1;
}

group_t *get_PM_applicative_function(pam_t *pam, int32_t *index, uint16_t address)
{
    int i;
    for (i = 0; pam && pam->dico && i < pam->dico->nappfcts; i++)
        if (knows(&pam->dico->appfcts[i], address)) { *index = i; return &pam->dico->appfcts[i]; }
    return NULL;
}

int32_t release_PM_applicative_function(pam_t *pam, group_t *g)
{
    return pam && release_DIC_applicative_function(pam->dico, g);
}

/* ---- file mailbox ---- */

mailbox_t *get_umas_mailbox(pam_t *pam) { return pam ? &pam->mailbox : NULL; }
int32_t release_umas_mailbox(pam_t *pam, mailbox_t *mb) { return pam && mb == &pam->mailbox; }
uint16_t get_file_size(mailbox_t *mb) { return mb ? mb->size : 0; }
uint8_t *get_file_buffer(mailbox_t *mb) { return mb && mb->size ? mb->buffer : NULL; }

int32_t set_file_identifiers(mailbox_t *mb, uint8_t type, uint8_t sub_type, uint8_t version, uint8_t sub_version)
{
    if (!mb) return 0;
    mb->ids[0] = type; mb->ids[1] = sub_type; mb->ids[2] = version; mb->ids[3] = sub_version;
    mb->has_ids = 1;
    return 1;
}

int32_t set_file_size(mailbox_t *mb, uint16_t size)
{
    if (!mb) return 0;
    free(mb->buffer);
    mb->buffer = calloc(size + 1, 1);
    mb->size = size;
    return 1;
}

/* The drive's file with the mailbox's current identifiers, or NULL. */
static file_t *drive_file(mailbox_t *mb)
{
    int i;
    for (i = 0; mb->has_ids && i < mb->nfiles; i++)
        if (!memcmp(mb->files[i].ids, mb->ids, 4)) return &mb->files[i];
    return NULL;
}

int32_t download_file(mailbox_t *mb, int32_t *analysed)
{
    file_t *f;
    if (!mb || !mb->has_ids) return 0;
    if (!(f = drive_file(mb))) {
        mb->files = grow(mb->files, mb->nfiles, sizeof(file_t));
        f = &mb->files[mb->nfiles++];
        memcpy(f->ids, mb->ids, 4);
    }
    free(f->data);
    f->data = malloc(mb->size + 1);
    if (mb->size) memcpy(f->data, mb->buffer, mb->size);
    f->size = mb->size;
    *analysed = 0;
    return 1;
}

int32_t upload_file(mailbox_t *mb, int32_t *recreated)
{
    file_t *f;
    if (!mb || !(f = drive_file(mb))) return 0;
    set_file_size(mb, f->size);
    memcpy(mb->buffer, f->data, f->size);
    *recreated = 0;
    return 1;
}
