// Checks the reminder page (src/StreamingAssets/index.html) in Debian's headless chromium as a user
// would: add, edit and delete a medicine, go back, and show a due reminder. The README says how.
import { chromium } from 'playwright-core';
import assert from 'node:assert';
import { fileURLToPath } from 'node:url';

const page = await (await chromium.launch({ executablePath: '/usr/bin/chromium',
  args: ['--no-sandbox', '--disable-gpu', '--disable-background-networking', '--disable-component-update', '--disable-sync'] })).newPage();
await page.goto(new URL('../src/StreamingAssets/index.html', import.meta.url).href, { waitUntil: 'commit' });
// A tap is dispatched to the page: a real gesture would make chromium try to open the
// uniwebview:// url itself, which the app's web view catches instead.
const tap = (selector) => page.dispatchEvent(selector, 'click');
const sent = async () => { await page.waitForTimeout(300); return page.evaluate(() => sent.splice(0)); };
assert.deepEqual(await sent(), ['uniwebview://reminder?type=page&loc=home']);

await tap('#add');
await page.fill('#name', 'Deferasirox');
await page.fill('#time', '08:30');
await tap('#save');
const added = await sent();
const id = added[2].split('ctxid=')[1];
assert.deepEqual(added, ['uniwebview://reminder?type=page&loc=add', 'uniwebview://reminder?type=page&loc=home', 'uniwebview://reminder?type=add&ctxid=' + id]);
assert.equal(await page.evaluate(`getMedicine('${id}','add')`), JSON.stringify({ id, name: 'Deferasirox', time: '08:30', action: 'add' }));
assert.match(await page.textContent('#list'), /Deferasirox at 08:30/);

await tap('#list button');
assert.equal(await page.inputValue('#name'), 'Deferasirox');
assert.equal(await page.evaluate('onBack()'), true);
assert.ok(await page.isVisible('#add'));
await tap('#list button');
await page.fill('#time', '20:00');
await tap('#save');
assert.equal((await sent()).pop(), 'uniwebview://reminder?type=edit&ctxid=' + id);
assert.match(await page.textContent('#list'), /Deferasirox at 20:00/);

await page.reload({ waitUntil: 'commit' });
await sent();
assert.match(await page.textContent('#list'), /Deferasirox at 20:00/);
assert.equal(await page.evaluate(`onReminder('{"name":"Deferasirox","time":"20:00"}')`), true);
assert.equal(await page.textContent('#due'), 'Time to take Deferasirox (20:00)');

await tap('#list button');
await tap('#delete');
assert.equal((await sent()).pop(), 'uniwebview://reminder?type=delete&ctxid=' + id);
assert.equal(JSON.parse(await page.evaluate(`getMedicine('${id}','delete')`)).action, 'delete');
assert.ok(await page.isVisible('#empty'));
await page.screenshot({ path: process.argv[2] || 'reminder.png' });
console.log('reminder page: 1 passed, 0 failed');
process.exit(0);
